// Stand-in for the host's content item (continued): what the shell and the content editor read of an
// item (URI, language, version, template item, access) and moving it. The stand-in keeps one version
// of each item, in the context language.
using System.Linq;
using Sitecore.Globalization;
using Sitecore.Security.AccessControl;

namespace Sitecore.Data.Items
{
    public partial class Item : BaseItem
    {
        public string DisplayName
        {
            get { return Appearance.DisplayName; }
        }

        public Language Language
        {
            get { return Context.Language; }
        }

        public Version Version
        {
            get { return Version.First; }
        }

        public ItemUri Uri
        {
            get { return new ItemUri(ID, Language, Version, Database.Name); }
        }

        public TemplateItem Template
        {
            get { return Database.GetTemplate(TemplateID); }
        }

        public ItemAccess Access
        {
            get { return new ItemAccess(this); }
        }

        public void MoveTo(Item destination)
        {
            Database.MoveRecord(Record, destination.ID);
        }
    }

    /// <summary>The base of the host's items.</summary>
    public abstract class BaseItem
    {
        public abstract string this[string fieldName] { get; set; }
    }

    /// <summary>A template item; its standard values item is named by its "__Standard values" field.</summary>
    public class TemplateItem : CustomItemBase
    {
        public TemplateItem(Item item) : base(item)
        {
        }

        public Item StandardValues
        {
            get { return Database.GetItem(Database.GetTemplateDefinition(ID).StandardValueHolderId); }
        }

        /// <summary>The path under /sitecore/templates, e.g. "System/Templates/Template".</summary>
        public string FullName
        {
            get { return InnerItem.Paths.FullPath.Substring("/sitecore/templates/".Length); }
        }

        /// <summary>The template items that the "__Base template" field names.</summary>
        public TemplateItem[] BaseTemplates
        {
            get { return Database.GetTemplateDefinition(ID).BaseIDs.Select(Database.GetTemplate).Where(t => t != null).ToArray(); }
        }

        public static explicit operator TemplateItem(Item item)
        {
            return item == null ? null : new TemplateItem(item);
        }
    }
}
