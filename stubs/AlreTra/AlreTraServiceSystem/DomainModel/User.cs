// Stand-in for the maker's AlreTraServiceSystem.DomainModel (not to be had): the logged-in user.
namespace AlreTraServiceSystem.DomainModel
{
    public class User
    {
        public string UserName { get; set; }

        public string FullName { get; set; }
    }
}
