// Stand-in for the host's item access rights. The stand-in checks no access rules: a signed-in user may
// change, create and delete items, an anonymous one may not, and nobody is checked inside a SecurityDisabler.
using Sitecore.Data.Items;
using Sitecore.SecurityModel;

namespace Sitecore.Security.AccessControl
{
    public class ItemAccess
    {
        private readonly Item item;

        internal ItemAccess(Item item)
        {
            this.item = item;
        }

        public bool CanRename()
        {
            return SecurityDisabler.IsActive || Context.User.IsAuthenticated;
        }

        public bool CanCreate()
        {
            return SecurityDisabler.IsActive || Context.User.IsAuthenticated;
        }

        public bool CanDelete()
        {
            return SecurityDisabler.IsActive || Context.User.IsAuthenticated;
        }
    }
}
