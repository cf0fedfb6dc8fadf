/*
 * Query filter for users, adding no criteria of its own to FilterBase.
 */
namespace Common.Model.Filter
{
    public class UsersFilter : FilterBase
    {
    }
}
