namespace DbManager.DbOperatons
{
    /// <summary>
    /// The state of a server slave, stored as int in ServerSlaveModel.State: None when it works.
    /// </summary>
    public enum ServerSlaveStateType
    {
        None,
        Unreachable,
        Error
    }
}
