/*
 * Renders a media element's status field, choosing the child control by value, and keeps Value in
 * step with that child. On the initial load, a live or paused status gets a lookup listing the
 * Status Types items, while failed, uploading or processing gets read-only text. An empty ItemID
 * or any other value adds no child. Every load, postbacks included, then copies the lookup's
 * choice back into Value.
 */
using System;
using Sitecore.Shell.Applications.ContentEditor;
using Sitecore.Web.UI.HtmlControls;

namespace Sitecore.Ooyala.FieldTypes
{
    public  class Status : Control
    {
        public string ItemID { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            if (!Sitecore.Context.ClientPage.IsEvent)
            {
                if (!string.IsNullOrEmpty(ItemID))
                {
                    // For example, "paused" yields an editable lookup, while "processing" shows as
                    // fixed text.
                    switch (this.Value)
                    {
                        case "live":
                        case "paused":
                            var statusValueLookup = new ValueLookup();

                            Controls.Add(statusValueLookup);
                            // Both branches use the suffix "1000", which UpdateModifiedStatus
                            // relies on to find the child.
                            statusValueLookup.ID = GetID("1000");

                            statusValueLookup.Value = this.Value;
                            statusValueLookup.ItemID = this.ItemID;
                            statusValueLookup.Source = "/sitecore/system/Modules/Ooyala/Status Types";
                            statusValueLookup.Change = string.Empty;

                            break;
                        case "failed":
                        case "uploading":
                        case "processing":
                            var text = new Sitecore.Shell.Applications.ContentEditor.Text();

                            Controls.Add(text);

                            text.ID = GetID("1000");
                            text.ReadOnly = true;
                            text.Background = "Transparent";
                            text.Disabled = this.Disabled;
                            text.Value = this.Value;
                            break;
                    }
                }
            }

            UpdateModifiedStatus();

            base.OnLoad(e);
        }

        private void UpdateModifiedStatus()
        {
            var statusValueLookup = this.FindControl(GetID("1000")) as ValueLookup;

            // Only a ValueLookup child counts, so a read-only text child never changes Value; a
            // differing choice is copied in and the page is flagged as modified.
            if (statusValueLookup != null && this.Value != statusValueLookup.Value)
            {
                this.Value = statusValueLookup.Value;
                Sitecore.Context.ClientPage.Modified = true;
            }
        }
    }
}
