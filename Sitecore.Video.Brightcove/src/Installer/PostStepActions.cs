/*
 * Package-install post step that nests the Brightcove security roles; the task output and metadata
 * are not used.
 */
using System.Collections.Specialized;
using Sitecore.Install.Framework;
using Sitecore.Security.Accounts;

namespace Sitecore.Video.Brightcove.Installer
{
  internal class PostStepActions : IPostStep
  {
    public void Run(ITaskOutput output, NameValueCollection metaData)
    {
      this.ConfigureRoles();
    }

    protected virtual void ConfigureRoles()
    {
      // Roles are looked up by their fully qualified names in the sitecore domain.
      var videoBrightcovePublisherRole = Account.FromName("sitecore\\Brightcove Publishers", AccountType.Role) as Role;
      var videoBrightcoveAdminRole = Account.FromName("sitecore\\Brightcove Administrators", AccountType.Role) as Role;
      var videoBrightcoseContributorRole = Account.FromName("sitecore\\Brightcove Contributors", AccountType.Role) as Role;
      var videoBrightcoveMembershipRole = Account.FromName("sitecore\\Brightcove Membership", AccountType.Role) as Role;
      var videoBrightcoseMigrationRole = Account.FromName("sitecore\\Brightcove Migration", AccountType.Role) as Role;

      // Each call makes the first role a member of the second. Publishers, Administrators and
      // Contributors join Membership, then Administrators and Membership join Migration, so all
      // three also reach Migration through Membership.
      RolesInRolesManager.AddRoleToRole(videoBrightcovePublisherRole, videoBrightcoveMembershipRole);
      RolesInRolesManager.AddRoleToRole(videoBrightcoveAdminRole, videoBrightcoveMembershipRole);
      RolesInRolesManager.AddRoleToRole(videoBrightcoseContributorRole, videoBrightcoveMembershipRole);
      RolesInRolesManager.AddRoleToRole(videoBrightcoveAdminRole, videoBrightcoseMigrationRole);
      RolesInRolesManager.AddRoleToRole(videoBrightcoveMembershipRole, videoBrightcoseMigrationRole);
    }
  }
}
