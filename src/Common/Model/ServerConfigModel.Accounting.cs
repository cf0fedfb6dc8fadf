namespace Common.Model
{
    public partial class ServerConfigModel
    {
        public long? MainAccountingAccountId { get; set; }
    }
}
