// Stand-in for the host's access rules of an item (Item.Security): kept in its "__Security" field, one
// rule after another, ';'-separated, each "account|right|propagation|permission" (for example
// "sitecore\Editors|item:read|Any|AllowAccess"). A rule given again for the same account, right,
// propagation and kind (access or inheritance) replaces the one before. The stand-in stores the rules;
// it checks none of them.
using System;
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data.Items;
using Sitecore.Security.Accounts;

namespace Sitecore.Security.AccessControl
{
    /// <summary>
    /// The host's propagation type also has Entity and Descendants values. This stub lacks them, so
    /// only rules with Unknown or Any propagation can be made or parsed here.
    /// </summary>
    public enum PropagationType
    {
        Unknown,
        Any
    }

    public enum AccessPermission
    {
        NotSet,
        Allow,
        Deny
    }

    public enum InheritancePermission
    {
        NotSet,
        Allow,
        Deny
    }

    internal enum SecurityPermission
    {
        NotSet,
        AllowAccess,
        DenyAccess,
        AllowInheritance,
        DenyInheritance
    }

    public class AccessRight
    {
        public static readonly AccessRight Any = new AccessRight("*");
        public static readonly AccessRight ItemRead = new AccessRight("item:read");

        private AccessRight(string name)
        {
            Name = name;
        }

        internal string Name { get; private set; }

        internal static AccessRight FromName(string name)
        {
            return new AccessRight(name);
        }
    }

    public class AccessRule
    {
        internal AccessRule(string accountName, AccessRight accessRight, PropagationType propagationType, SecurityPermission securityPermission)
        {
            AccountName = accountName;
            AccessRight = accessRight;
            PropagationType = propagationType;
            SecurityPermission = securityPermission;
        }

        internal string AccountName { get; private set; }

        internal AccessRight AccessRight { get; private set; }

        internal PropagationType PropagationType { get; private set; }

        internal SecurityPermission SecurityPermission { get; private set; }

        internal bool IsInheritance
        {
            get { return SecurityPermission == SecurityPermission.AllowInheritance || SecurityPermission == SecurityPermission.DenyInheritance; }
        }

        /// <summary>
        /// This stub's text form, account|right|propagation|permission, is not the host's own
        /// serialized form of access rules. A __Security value written by the host does not parse
        /// here, and one written here is not in the host's format.
        /// </summary>
        public override string ToString()
        {
            return string.Join("|", AccountName, AccessRight.Name, PropagationType, SecurityPermission);
        }
    }

    public class AccessRuleCollection : List<AccessRule>
    {
        public AccessRuleCollection()
        {
            Helper = new AccessRuleCollectionHelper(this);
        }

        public AccessRuleCollectionHelper Helper { get; private set; }

        internal static AccessRuleCollection FromString(string value)
        {
            var rules = new AccessRuleCollection();
            foreach (string[] parts in (value ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split('|')))
                rules.Add(new AccessRule(parts[0], AccessRight.FromName(parts[1]), (PropagationType)Enum.Parse(typeof(PropagationType), parts[2]), (SecurityPermission)Enum.Parse(typeof(SecurityPermission), parts[3])));
            return rules;
        }

        public override string ToString()
        {
            return string.Join(";", this.Select(r => r.ToString()));
        }
    }

    public class AccessRuleCollectionHelper
    {
        private readonly AccessRuleCollection rules;

        internal AccessRuleCollectionHelper(AccessRuleCollection rules)
        {
            this.rules = rules;
        }

        public void AddAccessPermission(Account account, AccessRight accessRight, PropagationType propagationType, AccessPermission permission)
        {
            Set(new AccessRule(account.Name, accessRight, propagationType, permission == AccessPermission.Allow ? SecurityPermission.AllowAccess : permission == AccessPermission.Deny ? SecurityPermission.DenyAccess : SecurityPermission.NotSet));
        }

        public void AddInheritancePermission(Account account, AccessRight accessRight, PropagationType propagationType, InheritancePermission permission)
        {
            Set(new AccessRule(account.Name, accessRight, propagationType, permission == InheritancePermission.Allow ? SecurityPermission.AllowInheritance : permission == InheritancePermission.Deny ? SecurityPermission.DenyInheritance : SecurityPermission.NotSet));
        }

        private void Set(AccessRule rule)
        {
            rules.RemoveAll(r => r.AccountName == rule.AccountName && r.AccessRight.Name == rule.AccessRight.Name && r.PropagationType == rule.PropagationType && r.IsInheritance == rule.IsInheritance);
            rules.Add(rule);
        }
    }

    public class ItemSecurity
    {
        private readonly Item item;

        internal ItemSecurity(Item item)
        {
            this.item = item;
        }

        public AccessRuleCollection GetAccessRules()
        {
            return AccessRuleCollection.FromString(item["__Security"]);
        }

        /// <summary>Writes the rules into the item's "__Security" field (the item is being edited).</summary>
        public void SetAccessRules(AccessRuleCollection rules)
        {
            item["__Security"] = rules.ToString();
        }
    }
}
