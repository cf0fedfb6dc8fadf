/*
 * Checks logins and stores user accounts through EntityStore, matching user names without regard
 * to letter case. CheckUser and AddOrUpdateUser both look names up through GetUser, so a login and
 * the duplicate check treat "Anna" and "anna" as the same user. GetUsers and GetCount apply the
 * same private where, so the list and its count always use the same search.
 */
using System;
using System.Linq;
using Common.Model;
using Common.Model.Filter;
using DbManager.DbOperatons;
using DbManager.Interfaces;

namespace DbManager
{
    public class DbLogin : IDbLogin, IDbUser
    {
        public bool CheckUser(string username, string password)
        {
            var user = GetUser(username);
            // A missing user and a wrong password both give false, and the password is compared as
            // the exact stored string.
            return user != null && user.Password == password;
        }

        /// <summary>
        /// The user of that name, whatever its case.
        /// </summary>
        public UserModel GetUser(string username)
        {
            // A null name becomes empty, and both sides are lowered before comparing. The name is
            // not trimmed here, so callers that want trimming must trim first.
            var name = (username ?? "").ToLower();
            return EntityStore.List<UserModel>(q => q.Where(w => w.Username.ToLower() == name)).FirstOrDefault();
        }

        public UserModel[] GetUsers(UsersFilter filter) => EntityStore.List<UserModel>(q => where(q, filter), filter);

        public int GetCount(UsersFilter filter) => EntityStore.Count<UserModel>(q => where(q, filter));

        /// <summary>
        /// A user needs a name that no other user has.
        /// </summary>
        public UserModel AddOrUpdateUser(UserModel model)
        {
            if (string.IsNullOrWhiteSpace(model?.Username))
                throw new ArgumentException("Nome utente mancante.");
            var same = GetUser(model.Username.Trim());
            if (same != null && same.ID != model.ID)
                throw new ArgumentException("Nome utente già usato: " + model.Username);
            model.Username = model.Username.Trim();
            return EntityStore.AddOrUpdate(model);
        }

        public bool DeleteUsers(UserModel[] models) => EntityStore.Delete(models);

        private static IQueryable<UserModel> where(IQueryable<UserModel> query, UsersFilter filter)
        {
            // A null filter or a blank search returns every user; otherwise the search is a
            // substring match on the name.
            if (!string.IsNullOrWhiteSpace(filter?.Search))
                query = query.Where(w => w.Username.Contains(filter.Search));
            return query;
        }
    }
}
