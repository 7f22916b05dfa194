/*
 * Converts old Brightcove player markup in rich text fields into URLs for the module's player
 * page, and sets up the core-database migration UI. MigrateVideoSource loads each rich text field
 * into an HtmlDocument, turns BrightcoveExperience objects into iframes, rewrites
 * /BrightcoveVideo.ashx links, then saves the HTML. Both rewrites build parameters through
 * AppendPropertyString, which renames or drops names via insertedVideoProperties, and GenerateUrl
 * encodes them as one embedCode value. The button and tab methods edit core items under a
 * SecurityDisabler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using HtmlAgilityPack;
using Sitecore.Data;
using Sitecore.Data.Fields;
using Sitecore.Data.Items;
using Sitecore.Globalization;
using Sitecore.Security.AccessControl;
using Sitecore.Security.Accounts;
using Sitecore.SecurityModel;
using Sitecore.Video.Brightcove.Common;

namespace Sitecore.Video.Brightcove.Migration
{
  public class MigrationProviderV1 : MigrationProviderBase
  {
    /// <summary>
    /// Maps an old markup parameter name to a new name and a default value. Lookup is
    /// case-sensitive, and unlisted names are dropped. Every default is empty, so empty values are
    /// dropped too. player and playerID both become PlayerID, so both can be emitted.
    /// </summary>
    private Dictionary<string, KeyValuePair<string, string>> insertedVideoProperties = new Dictionary<string, KeyValuePair<string, string>>
    {
      { "ObjectTagId", new KeyValuePair<string, string>("ObjectTagId", string.Empty) },
      { "bgcolor", new KeyValuePair<string, string>("BackgroundColor", string.Empty) },
      { "width", new KeyValuePair<string, string>("Width", string.Empty) },
      { "height", new KeyValuePair<string, string>("Height", string.Empty) },
      { "wmode", new KeyValuePair<string, string>("WMode", string.Empty) },
      { "player", new KeyValuePair<string, string>("PlayerID", string.Empty) },
      { "playerID", new KeyValuePair<string, string>("PlayerID", string.Empty) },
      { "autoStart", new KeyValuePair<string, string>("AutoStart", string.Empty) },
      { "video", new KeyValuePair<string, string>("VideoId", string.Empty) },
      { "playlistType", new KeyValuePair<string, string>("PlaylistType", string.Empty) },
      { "playlistId", new KeyValuePair<string, string>("PlaylistId", string.Empty) },
      { "iframe", new KeyValuePair<string, string>("iframe", string.Empty) },
      { "@videoPlayer", new KeyValuePair<string, string>("VideoId", string.Empty) },
      { "@playlistTabs", new KeyValuePair<string, string>("PlaylistIdsAsString", string.Empty) },
      { "@playlistCombo", new KeyValuePair<string, string>("PlaylistIdsAsString", string.Empty) },
      { "@videoList", new KeyValuePair<string, string>("PlaylistId", string.Empty) },
      { "isVid", new KeyValuePair<string, string>("isVid", string.Empty) },
      { "isUI", new KeyValuePair<string, string>("isUI", string.Empty) },
      { "dynamicStreaming", new KeyValuePair<string, string>("dynamicStreaming", string.Empty) },
      { "templateLoadHandler", new KeyValuePair<string, string>("templateLoadHandler", string.Empty) },
      { "includeAPI", new KeyValuePair<string, string>("includeAPI", string.Empty) },
      { "htmlFallback", new KeyValuePair<string, string>("HtmlFallback", string.Empty) }
    };

    private string fromVersion = "1.x";
    private string toVersion = "6.x";

    public string FromVresion
    {
      get
      {
        return this.fromVersion;
      }
    }

    public string ToVresion
    {
      get
      {
        return this.toVersion;
      }
    }

    public override void UpdateBrightcoveTabsSecurity(bool hideTab)
    {
      // Security is disabled so the core items can be edited regardless of the current user. A
      // missing tab item is skipped by the overload.
      using (var disabler = new SecurityDisabler())
      {
        var database = Sitecore.Data.Database.GetDatabase("core");

        var tabCE = database.GetItem(MigrationIDs.BrightcoveTabCE);
        var tabPE = database.GetItem(MigrationIDs.BrightcoveTabPE);

        this.UpdateBrightcoveTabsSecurity(tabPE, hideTab);
        this.UpdateBrightcoveTabsSecurity(tabCE, hideTab);
      }
    }

    public override void UpdateMigrateButtons()
    {
      using (var disabler = new SecurityDisabler())
      {
        var database = Sitecore.Data.Database.GetDatabase("core");
        var tooltipText = string.Format("Migrate content format from verssion {0} to {1} for the specific Item", this.fromVersion, this.toVersion);
        this.UpdateMigrateButtons(database.GetItem(MigrationIDs.MigrateBEItem), tooltipText);
        this.UpdateMigrateButtons(database.GetItem(MigrationIDs.MigratePEItem), tooltipText);
      }
    }

    public override void MigrateVideoSource(Item rootitem, bool isDeep)
    {
      var html = new HtmlDocument();
      // With isDeep false, only the root is considered, and only if it has a rich text field. Runs
      // under the caller's security context.
      var items = this.GetItems(rootitem, isDeep);
      foreach (var item in items)
      {
        // One edit session per item covers all its rich text fields. Each field is written back
        // even when nothing matched.
        item.Editing.BeginEdit();

        var richTextfields = item.Fields.Where(@field => @field.Type.Equals("rich text", System.StringComparison.OrdinalIgnoreCase)).ToList();
        foreach (var field in richTextfields)
        {
          html.LoadHtml(field.Value);

          this.UpdateEmbededHtml(html);
          this.UpdateInsertedHtml(html);

          item[field.Name] = html.DocumentNode.OuterHtml;
        }

        item.Editing.EndEdit();
      }
    }

    protected virtual void UpdateBrightcoveTabsSecurity(Item item, bool hide)
    {
      if (item == null)
      {
        return;
      }

      var securityRules = item.Security.GetAccessRules();
      // Breaks Everyone's inherited rights on the tab, then sets read for the migration role:
      // denied when hide is true, allowed otherwise. Nothing is stored until SetAccessRules runs
      // inside the edit.
      securityRules.Helper.AddInheritancePermission(Account.FromName("Everyone", AccountType.Role), AccessRight.Any, PropagationType.Any, InheritancePermission.Deny);
      securityRules.Helper.AddAccessPermission(Account.FromName(@"sitecore\Brightcove Migration", AccountType.Role), AccessRight.ItemRead, PropagationType.Any, hide ? AccessPermission.Deny : AccessPermission.Allow);

      item.Editing.BeginEdit();
      item.Security.SetAccessRules(securityRules);
      item.Editing.EndEdit();
    }

    protected virtual void UpdateMigrateButtons(Item item, string text)
    {
      if (item == null)
      {
        return;
      }

      item.Editing.BeginEdit();
      item["Tooltip"] = Translate.Text(text);
      item.Editing.EndEdit();
    }

    protected virtual IEnumerable<Item> GetItems(Item rootItem, bool isDeep)
    {
      // The root, if it has a rich text field, is appended after its descendants, so it is edited
      // last.
      var items = isDeep ? rootItem.GetRteDescendants().ToList() : new List<Item>();
      if (this.HasRteField(rootItem))
      {
        items.Add(rootItem);
      }

      return items;
    }

    protected bool HasRteField(Item rootItem)
    {
      return rootItem.Fields.Any(@field => @field.Type.Equals("rich text", System.StringComparison.OrdinalIgnoreCase));
    }

    protected virtual void UpdateEmbededHtml(HtmlDocument html)
    {
      var objectNodes = new List<HtmlNode>();

      // Matches are collected first and changed afterwards, so renaming and clearing nodes cannot
      // disturb the tree walk.
      this.GenerateNodesList(html.DocumentNode, objectNodes, GetObjectNodes);

      foreach (var objectNode in objectNodes)
      {
        objectNode.Name = "iframe";
        // Attributes are cleared, but the param children stay until the end, because Width, Height
        // and src are read from them. Example: params width=480 and video=123 give an iframe with
        // Width="480" and an embedCode holding ObjectTagId, Width=480 and VideoId=123.
        objectNode.Attributes.RemoveAll();
        this.AddHtmlObjectAtribute(objectNode, "Width", string.Empty);
        this.AddHtmlObjectAtribute(objectNode, "Height", string.Empty);
        this.AddHtmlObjectAtribute(objectNode, "scrolling", "no");
        this.AddHtmlObjectAtribute(objectNode, "src", this.EditUrl(objectNode));
        this.AddHtmlObjectAtribute(objectNode, "style", "padding: 0px; border: none;");

        objectNode.RemoveAllChildren();
      }
    }

    protected virtual void UpdateInsertedHtml(HtmlDocument html)
    {
      var linkNodes = new List<HtmlNode>();
      this.GenerateNodesList(html.DocumentNode, linkNodes, GetLinkNodes);

      foreach (var linkNode in linkNodes)
      {
        linkNode.Attributes["href"].Value = this.EditUrl(linkNode.Attributes["href"].Value);
      }
    }

    protected virtual string EditUrl(string href)
    {
      var builder = new StringBuilder();
      // Each conversion gets a fresh GUID as ObjectTagId, appended first with no separator so that
      // later pairs can start with "&".
      this.AppendPropertyString(builder, "ObjectTagId", Guid.NewGuid().ToString(), string.Empty);

      // The href always contains "?" because GetLinkNodes requires the /BrightcoveVideo.ashx?
      // prefix. Encoded ampersands are decoded so the pairs split correctly.
      var queryString = href.Split('?')[1].Replace("&amp;", "&");
      var parameters = queryString.Split('&');
      foreach (var parameter in parameters)
      {
        var nameValue = parameter.Split('=');
        if ((nameValue.Length == 0) || nameValue[0].Equals("iframe"))
        {
          continue;
        }

        this.AppendPropertyString(builder, nameValue[0], nameValue.Length < 2 ? string.Empty : nameValue[1], "&");
      }

      // Example: "/BrightcoveVideo.ashx?video=123&amp;player=456&amp;iframe=true" gives
      // ObjectTagId=<guid>&VideoId=123&PlayerID=456 inside embedCode, followed by the fixed height
      // 340, iframe true and width 585. The old iframe pair is skipped above because it is
      // re-added here.
      return string.Format("{0}&amp;height=340&amp;iframe=true&amp;width=585", this.GenerateUrl(builder));
    }

    protected virtual string EditUrl(HtmlNode objectNode)
    {
      var builder = new StringBuilder();
      this.AppendPropertyString(builder, "ObjectTagId", Guid.NewGuid().ToString(), string.Empty);

      // Only direct children with both name and value attributes count. Their names go through the
      // case-sensitive map.
      foreach (var parameter in objectNode.ChildNodes)
      {
        if ((parameter.Attributes["name"] == null) || (parameter.Attributes["value"] == null))
        {
          continue;
        }

        this.AppendPropertyString(builder, parameter.Attributes["name"].Value, parameter.Attributes["value"].Value, "&");
      }

      return this.GenerateUrl(builder);
    }

    protected virtual string GenerateUrl(StringBuilder parameters)
    {
      // Encoding the whole string keeps its own & and = inside the single embedCode value.
      // Example: "ObjectTagId=x&VideoId=1" becomes ObjectTagId%3dx%26VideoId%3d1.
      return string.Format("/sitecore modules/Web/Brightcove/Player/Default.aspx?{0}={1}", "embedCode", HttpUtility.UrlEncode(parameters.ToString()));
    }

    protected virtual void AppendPropertyString(StringBuilder builder, string name, string value, string separator)
    {
      // Unknown names are ignored. An empty value is skipped unless the default is non-empty;
      // otherwise the separator, the mapped name, '=' and the value are appended.
      if (this.insertedVideoProperties.ContainsKey(name))
      {
        if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(this.insertedVideoProperties[name].Value))
        {
          return;
        }

        var paramNameValue = this.insertedVideoProperties[name];
        builder.Append(separator).Append(paramNameValue.Key).Append("=").Append(string.IsNullOrEmpty(value) ? this.insertedVideoProperties[name].Value : value);
      }
    }

    protected virtual void AddHtmlObjectAtribute(HtmlNode objectNode, string paramName, string defaultValue)
    {
      var paramValue = this.GetHtmlObjectParameterValue(objectNode, paramName, defaultValue);
      // Only non-empty values are added, so Width and Height appear only when a param supplies
      // them, while scrolling and style always appear.
      if (!string.IsNullOrEmpty(paramValue))
      {
        objectNode.Attributes.Add(paramName, paramValue);
      }
    }

    protected virtual string GetHtmlObjectParameterValue(HtmlNode objectNode, string paramName, string defaultValue)
    {
      // Takes the first direct child whose name matches case-insensitively and that has a value
      // attribute. An empty value falls back to the default.
      var parameterNode = objectNode.ChildNodes.FirstOrDefault(x => (x.Attributes["value"] != null) && (x.Attributes["name"] != null) && x.Attributes["name"].Value.Equals(paramName, System.StringComparison.OrdinalIgnoreCase));
      if (parameterNode != null)
      {
        if (!string.IsNullOrEmpty(parameterNode.Attributes["value"].Value))
        {
          return parameterNode.Attributes["value"].Value;
        }

        return defaultValue;
      }

      return defaultValue;
    }

    protected virtual void GenerateNodesList(HtmlNode node, List<HtmlNode> nodes, System.Func<HtmlNode, List<HtmlNode>, bool> addNodeFunc)
    {
      // Pre-order, depth-first walk over the whole subtree. The callback's bool result is ignored.
      addNodeFunc(node, nodes);
      if (!node.HasChildNodes)
      {
        return;
      }

      foreach (var childNode in node.ChildNodes)
      {
        this.GenerateNodesList(childNode, nodes, addNodeFunc);
      }
    }

    protected virtual bool GetLinkNodes(HtmlNode node, List<HtmlNode> nodes)
    {
      // The href must start with the exact relative handler path (ordinal comparison), so absolute
      // URLs are not matched.
      if ((node.Name == "a") && (node.Attributes["href"] != null) && (node.Attributes["href"].Value.IndexOf("/BrightcoveVideo.ashx?", System.StringComparison.Ordinal) == 0))
      {
        nodes.Add(node);
      }

      return true;
    }

    protected virtual bool GetObjectNodes(HtmlNode node, List<HtmlNode> nodes)
    {
      // The whole class attribute must equal BrightcoveExperience, ignoring case, so an element
      // that lists more than one class is not selected.
      if (node.Name.Equals("object", System.StringComparison.OrdinalIgnoreCase) && (node.Attributes["class"] != null) && node.Attributes["class"].Value.Equals("BrightcoveExperience", System.StringComparison.OrdinalIgnoreCase))
      {
        nodes.Add(node);
      }

      return true;
    }
  }
}
