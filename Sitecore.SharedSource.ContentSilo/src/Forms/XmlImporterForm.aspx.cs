/*
 * Imports news entries from an XML file on the server into Sitecore items. The click handler
 * resolves the database named in the text box and loads a fixed parent item. It reads every "news"
 * element's title, author, date and text, and creates one child from a fixed template per entry,
 * filling those four fields. When the database, the parent item or the document root is missing,
 * the import stops without any message.
 */
#region

using System;
using System.Linq;
using System.Xml.Linq;

using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.SecurityModel;

using BaseItem = Sitecore.Data.Items.BaseItem;

#endregion

namespace Sitecore.SharedSource.ContentSilo.Forms
{
    #region

    #endregion

    // ReSharper disable once InconsistentNaming
    public class XmlImporterForm : System.Web.UI.Page
    {
        #region Public methods

        #region Protected properties

        #region Protected methods

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack)
            {
            }
        }

        #endregion

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Parent item under which every imported entry is created.
        /// </summary>
        private readonly ID sectionItemId = Sitecore.Data.ID.Parse("{24C5FCDD-C195-4179-9600-190315EC78DF}");

        /// <summary>
        /// Template used for each created news item; it must define the title, author, date and
        /// text fields written below.
        /// </summary>
        private readonly TemplateID templateId = new TemplateID(Sitecore.Data.ID.Parse("{76B4D6A3-895E-40B1-BA9C-10E7F36D27AB}"));

        protected System.Web.UI.WebControls.TextBox DatabaseName;

        protected System.Web.UI.WebControls.Button RunButton;

        protected System.Web.UI.WebControls.TextBox XMLFilePath;
        #endregion

        #region Constructors and Destructors

        public // ReSharper disable once InconsistentNaming
            XmlImporterForm()
        {
        }

        #endregion

        #region Properties

        #region Protected methods

        /// <summary>
        /// Each lookup is nested, so a null at any level simply ends the handler.
        /// </summary>
        protected void RunButton_Click(object sender, EventArgs args)
        {
            var database = Factory.GetDatabase(DatabaseName.Text);

            if (database != null)
            {
                var parent = database.GetItem(this.sectionItemId);

                if (parent != null)
                {
                    // The path typed by the user is mapped relative to the site; a missing file or
                    // malformed XML throws here.
                    var document = XDocument.Load(Server.MapPath(XMLFilePath.Text));

                    if (document.Root != null)
                    {
                        // Descendants finds "news" elements at any depth. The Select is lazy, so a
                        // missing child element throws during the foreach, after earlier entries
                        // have already been created.
                        var items =
                            document.Descendants(XName.Get("news")).Select(
                                i =>
                                    new
                                    {
                                        title = i.Element(XName.Get("title")).Value,
                                        author = i.Element(XName.Get("author")).Value,
                                        date = i.Element(XName.Get("date")).Value,
                                        text = i.Element(XName.Get("text")).Value
                                    });

                        foreach (var item in items)
                        {
                            // The title is turned into a valid item name; the raw title is still
                            // stored in the title field.
                            var name = ItemUtil.ProposeValidItemName(item.title);

                            // Create new node under the parent node.
                            var newItem = parent.Add(name, this.templateId);

                            // Security checks are disabled while the fields of the new item are edited.
                            using (new SecurityDisabler())
                            {
                                // Item creation above runs under the current user's rights; only
                                // the field edits run with security disabled. EditContext saves
                                // all four fields together when it is disposed.
                                using (new EditContext(newItem))
                                {
                                    // Update the title field.
                                    newItem.Fields["title"].Value = item.title;

                                    newItem.Fields["author"].Value = item.author;

                                    // The date text is parsed with the current culture and stored
                                    // in Sitecore's ISO date string format; text that does not
                                    // parse throws partway through the import.
                                    newItem.Fields["date"].Value = DateUtil.ToIsoDate(DateTime.Parse(item.date));

                                    newItem.Fields["text"].Value = item.text;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
