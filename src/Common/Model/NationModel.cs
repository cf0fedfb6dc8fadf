/*
 * Country record with an ISO code and a description, keyed by ID.
 */
namespace Common.Model
{
    public class NationModel
    {
        public long ID { get; set; }
        public string IsoCode { get; set; }
        public string Description { get; set; }
    }
}
