// Stand-in for the host's rich-text editor configuration: an HTML editor profile item (core database)
// names its configuration class in its "Configuration Type" field (this class when empty); the
// configuration is applied to the editor before it opens a field, and sets up the editor's filters.
using System;
using Sitecore.Data.Items;
using Telerik.Web.UI;

namespace Sitecore.Shell.Controls.RichTextEditor
{
    public class EditorConfiguration
    {
        public EditorConfiguration(Item profile)
        {
        }

        protected RadEditor Editor { get; private set; }

        /// <summary>The configuration that the profile names.</summary>
        public static EditorConfiguration Create(Item profile)
        {
            string type = profile["Configuration Type"];
            return type.Length == 0 ? new EditorConfiguration(profile) : (EditorConfiguration)Activator.CreateInstance(Type.GetType(type, true), profile);
        }

        public void Apply(RadEditor editor)
        {
            Editor = editor;
            SetupFilters();
        }

        /// <summary>The editor's own filters stay as they are.</summary>
        protected virtual void SetupFilters()
        {
        }
    }
}
