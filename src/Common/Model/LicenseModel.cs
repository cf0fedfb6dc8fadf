/*
 * Device and client limits of the license, sent to clients inside TokenModel.
 */
namespace Common.Model
{
    public class LicenseModel
    {
        public int MaxWaiterDevices { get; set; }
        public int MaxKitchenDevices { get; set; }
        public int MaxTableDevices { get; set; }
        public int MaxTotemDevices { get; set; }
        public int MaxMobileClients { get; set; }
    }
}
