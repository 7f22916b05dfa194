// Stand-in for the host's user accounts: a user is known by its "domain\name"; the context user is the
// one signed in on this thread (the shell's user in Host.exe, the request's in the web host), else the
// anonymous user of the extranet domain.
namespace Sitecore.Security.Accounts
{
    public class User
    {
        private User(string name, bool isAuthenticated)
        {
            Name = name;
            IsAuthenticated = isAuthenticated;
        }

        public string Name { get; private set; }

        public string LocalName
        {
            get { return Name.Substring(Name.IndexOf('\\') + 1); }
        }

        public bool IsAuthenticated { get; private set; }

        /// <summary>Whether the user is the host's built-in administrator, sitecore\admin, signed in.</summary>
        public bool IsAdministrator
        {
            get { return IsAuthenticated && Name == "sitecore\\admin"; }
        }

        public static User FromName(string name, bool isAuthenticated)
        {
            return new User(name, isAuthenticated);
        }

        public static User Anonymous
        {
            get { return new User("extranet\\Anonymous", false); }
        }
    }
}
