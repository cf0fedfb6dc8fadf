namespace Common.Model
{
    /// <summary>
    /// Another server that this one sends records to; State holds a ServerSlaveStateType.
    /// </summary>
    public class ServerSlaveModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public bool Enabled { get; set; }
        public int State { get; set; }
    }
}
