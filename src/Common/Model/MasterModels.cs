/*
 * Plain master-data records: groups, departments, postal codes with city and province, scheduled
 * executions, logged events, records assigned to server slaves and data received from mobile
 * clients. None has behavior; each is a flat set of properties keyed by a long ID.
 */
using System;
using Common.Enum;

namespace Common.Model
{
    public class GroupsModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class DepartmentModel
    {
        public long ID { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
    }

    public class CapModel
    {
        public long ID { get; set; }
        public string Cap { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
    }

    /// <summary>
    /// A scheduled job: an int ExecutionType, the next run time, an interval in minutes and an
    /// enabled flag.
    /// </summary>
    public class ScheduledExecutionModel
    {
        public long ID { get; set; }
        public string Description { get; set; }
        public int ExecutionType { get; set; }
        public DateTime NextExecution { get; set; }
        public int IntervalMinutes { get; set; }
        public bool Enabled { get; set; }
    }

    public class EventModel
    {
        public long ID { get; set; }
        public DateTime Date { get; set; }
        public string Source { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// A record that goes to a server slave (AssignServerSlaves).
    /// </summary>
    public class ServerSlaveEntityModel
    {
        public long ID { get; set; }
        public long ServerSlaveId { get; set; }
        public ServerSlaveEntityType EntityType { get; set; }
        /// <summary>
        /// EntityType says which kind of record EntityId refers to.
        /// </summary>
        public long EntityId { get; set; }
    }

    /// <summary>
    /// What a mobile client sent to the back office (SendDataToBo).
    /// </summary>
    public class MobileDataModel
    {
        public long ID { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// DataType and Data are both plain strings, so the payload format is not fixed here.
        /// </summary>
        public string DataType { get; set; }
        public string Data { get; set; }
    }
}
