// Stand-in for the host's role accounts and roles in roles. The roles are kept in App_Data/roles/*.xml:
// <roles><role name="domain\name"><member name="domain\name"/></role></roles>, each member a role that is
// in the role; a change writes them all back to App_Data/roles/roles.xml, which then replaces the other
// files. "Everyone" is the role of all accounts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Sitecore.Configuration;
using Sitecore.Diagnostics;

namespace Sitecore.Security.Accounts
{
    /// <summary>
    /// Reads the role files in ordinal name order into one map of role to members, merging entries
    /// of the same role name regardless of case. AddRoleToRole, under one lock, rereads that map,
    /// throws unless both roles are listed, skips a member already present, and otherwise writes
    /// the whole map back. AccountType here has no User member, unlike Sitecore's.
    /// </summary>
    public enum AccountType
    {
        Unknown,
        Role
    }

    public abstract class Account
    {
        protected Account(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The role of that name, or null when there is none (the stand-in keeps role accounts only).</summary>
        public static Account FromName(string name, AccountType type)
        {
            return type == AccountType.Role && Role.Exists(name) ? Role.FromName(name) : null;
        }
    }

    public class Role : Account
    {
        private Role(string name) : base(name)
        {
        }

        public static Role FromName(string name)
        {
            return new Role(name);
        }

        internal static bool Exists(string name)
        {
            return name == "Everyone" || RolesInRolesManager.Read().ContainsKey(name);
        }
    }

    public static class RolesInRolesManager
    {
        private static readonly object Sync = new object();

        /// <summary>Makes memberRole a member of targetRole.</summary>
        public static void AddRoleToRole(Role memberRole, Role targetRole)
        {
            Assert.ArgumentNotNull(memberRole, "memberRole");
            Assert.ArgumentNotNull(targetRole, "targetRole");
            lock (Sync)
            {
                Dictionary<string, List<string>> roles = Read();
                if (!roles.ContainsKey(targetRole.Name) || !roles.ContainsKey(memberRole.Name))
                    throw new InvalidOperationException("No role " + (roles.ContainsKey(targetRole.Name) ? memberRole.Name : targetRole.Name));
                if (roles[targetRole.Name].Contains(memberRole.Name))
                    return;
                roles[targetRole.Name].Add(memberRole.Name);
                Write(roles);
            }
        }

        internal static Dictionary<string, List<string>> Read()
        {
            var roles = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            string folder = ConfigReader.MapPath("App_Data/roles");
            if (!Directory.Exists(folder))
                return roles;
            foreach (string file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
            {
                foreach (XElement role in XDocument.Load(file).Root.Elements("role"))
                {
                    List<string> members;
                    if (!roles.TryGetValue((string)role.Attribute("name"), out members))
                        roles[(string)role.Attribute("name")] = members = new List<string>();
                    members.AddRange(role.Elements("member").Select(m => (string)m.Attribute("name")).Where(m => !members.Contains(m)));
                }
            }
            return roles;
        }

        private static void Write(Dictionary<string, List<string>> roles)
        {
            string folder = ConfigReader.MapPath("App_Data/roles");
            var document = new XDocument(new XElement("roles", roles.Select(role => new XElement("role", new XAttribute("name", role.Key), role.Value.Select(m => new XElement("member", new XAttribute("name", m)))))));
            document.Save(Path.Combine(folder, "roles.xml.tmp"));
            foreach (string file in Directory.GetFiles(folder, "*.xml"))
                File.Delete(file);
            File.Move(Path.Combine(folder, "roles.xml.tmp"), Path.Combine(folder, "roles.xml"));
        }
    }
}
