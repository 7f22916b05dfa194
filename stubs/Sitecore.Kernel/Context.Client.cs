// Stand-in for the host's per-request context (continued): the signed-in user, the Sheer client page
// of the request and whether the thread is a background job's, kept for each thread.
using Sitecore.Security.Accounts;
using Sitecore.Web.UI.Sheer;

namespace Sitecore
{
    public static partial class Context
    {
        [System.ThreadStatic] private static User user;
        [System.ThreadStatic] private static ClientPage clientPage;
        [System.ThreadStatic] private static bool isBackgroundThread;

        public static User User
        {
            get { return user ?? User.Anonymous; }
            set { user = value; }
        }

        /// <summary>Whether a user is signed in (the context user is no anonymous one).</summary>
        public static bool IsLoggedIn
        {
            get { return User.IsAuthenticated; }
        }

        public static ClientPage ClientPage
        {
            get { return clientPage ?? (clientPage = new ClientPage()); }
            set { clientPage = value; }
        }

        public static bool IsBackgroundThread
        {
            get { return isBackgroundThread; }
            set { isBackgroundThread = value; }
        }
    }
}
