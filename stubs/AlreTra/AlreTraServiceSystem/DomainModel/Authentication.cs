// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): signing in to the
// vehicle server, and who is signed in.
using System.Threading.Tasks;
using AlreTraCommon;

namespace AlreTraServiceSystem.DomainModel
{
    public static class Authentication
    {
        /// <summary>The signed-in user; null until a login succeeds.</summary>
        public static User CurrentUser { get; private set; }

        public static async Task<Result> Login(string userName, string password)
        {
            var result = await ServerAccess.Request<User>("Login", new { UserName = userName, Password = password });
            if (!result.IsSuccessed)
                return new Result(false, result.ErrorMessage);
            CurrentUser = result.Value;
            return new Result(true);
        }
    }
}
