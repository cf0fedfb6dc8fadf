/*
 * Declares login checks on a username and password, and user management with a filtered read, a
 * count, add-or-update and delete by model array.
 */
using Common.Model;
using Common.Model.Filter;

namespace DbManager.Interfaces
{
    public interface IDbLogin
    {
        bool CheckUser(string username, string password);
        UserModel GetUser(string username);
    }

    public interface IDbUser
    {
        UserModel[] GetUsers(UsersFilter filter);
        int GetCount(UsersFilter filter);
        UserModel AddOrUpdateUser(UserModel model);
        bool DeleteUsers(UserModel[] models);
    }
}
