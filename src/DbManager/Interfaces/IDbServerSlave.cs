using Common.Enum;
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbServerSlave
    {
        ServerSlaveModel GetServerSlave(long id);
        ServerSlaveModel[] GetServerSlaves(ServerSlavesFilter filter);
        int GetCount(ServerSlavesFilter filter);
        ServerSlaveModel AddOrUpdateServerSlave(ServerSlaveModel model);
        bool DeleteServerSlaves(ServerSlaveModel[] models);

        /// <summary>
        /// Assigns the records of the given kind and IDs to the given server slaves.
        /// </summary>
        bool AssignServerSlaves(ServerSlaveEntityType entityType, long?[] entityIds, long[] serverSlaveIds);
    }
}
