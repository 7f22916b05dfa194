/*
 * Searches the index named by the "Brightcove.Search.Index.Name" setting and lists each hit as a
 * link that opens the item in the Content Editor. Page_Load sends users who are not logged in to
 * the shell login page and attaches the repeater handler. btnSearch_Click limits the search to the
 * item given by the "db" and "id" query strings, adds the free-text box and up to two field name
 * and value pairs, then binds the results. rptResult_ItemDataBound uses GetInternalItemLink to
 * render each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;
using Sitecore.Collections;
using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Search;
using Sitecore.Sites;
using scSearchContrib.Searcher;
using scSearchContrib.Searcher.Parameters;

// ReSharper disable once CheckNamespace
namespace Sitecore.Video.Brightcove.Website
{
    public class BrightcoveSearchTab : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected TextBox txtQuery;
        protected TextBox txtFieldName1;
        protected TextBox txtFieldValue1;
        protected TextBox txtFieldName2;
        protected TextBox txtFieldValue2;
        protected Button btnSearch;
        protected Literal ltlResultCount;
        protected Repeater rptResult;

        #region Methods

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// The ItemDataBound handler is attached again on every request, because event wiring done
        /// in code does not survive to the postback. It must be attached before btnSearch_Click
        /// binds the repeater, or the rows would render empty.
        /// </summary>
        protected virtual void Page_Load(object sender, EventArgs e)
        {
            this.rptResult.ItemDataBound += this.rptResult_ItemDataBound;
            if (!Sitecore.Context.IsLoggedIn)
            {
                // Response.Redirect with a URL alone ends the response by default, so the rest of
                // the page does not run for an anonymous user.
                this.Response.Redirect(Factory.GetSite("shell").LoginPage);
            }
        }

        /// <summary>
        /// Rows whose data item is not a SkinnyItem are left unchanged. Each result adds one list
        /// entry to its row's label, and the link targets the parent frame so the Content Editor
        /// opens outside the tab.
        /// </summary>
        protected virtual void rptResult_ItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            var item = e.Item.DataItem as SkinnyItem;
            if (item != null)
            {
                var lblItemResult = (Label)e.Item.FindControl("lblItemResult");
                lblItemResult.Text += $"<li><a target=\"_parent\" href=\"{GetInternalItemLink(item.ItemID, item.Language)}\">{item.Name} {item.ItemID}</a></li>";
            }
        }

        /// <summary>
        /// The same ID fills both id and fo. For example, an ID of {X} in language "en" gives
        /// "...Content Editor.aspx?id={X}&amp;la=en&amp;fo={X}".
        /// </summary>
        protected virtual string GetInternalItemLink(string guid, string lang)
        {
            return $"/sitecore/shell/sitecore/content/Applications/Content Editor.aspx?id={guid}&la={lang}&fo={guid}";
        }

        protected virtual void btnSearch_Click(object sender, EventArgs e)
        {
            // ID.Parse throws when "id" is missing or is not a valid ID. An id that parses but
            // names no item leaves the location filter empty, so the search is not limited to one
            // place.
            var database = Factory.GetDatabase(this.Request.QueryString["db"]);
            var itemId = Sitecore.Data.ID.Parse(this.Request.QueryString["id"]);
            var item = database.GetItem(itemId);
            var location = (item != null) ? item.ID.ToString() : "";

            var indexName = Settings.GetSetting("Brightcove.Search.Index.Name");
            using (var searcher = new QueryRunner(indexName))
            {
                // Only the GetItems call falls between the two time readings, so the time shown
                // covers the index query alone and not the data binding.
                var startTime = DateTime.Now;
                List<SkinnyItem> items = null;
                SafeDictionary<string> fullTextFields = null;
                // fullTextFields stays null unless at least one name and value pair is complete,
                // and a pair with either part empty is skipped.
                if ((!string.IsNullOrEmpty(txtFieldName1.Text) && !string.IsNullOrEmpty(txtFieldValue1.Text)) || (!string.IsNullOrEmpty(txtFieldName2.Text) && !string.IsNullOrEmpty(txtFieldValue2.Text)))
                {
                    fullTextFields = new SafeDictionary<string>();
                    if (!string.IsNullOrEmpty(txtFieldName1.Text) && !string.IsNullOrEmpty(txtFieldValue1.Text))
                    {
                        fullTextFields.Add(txtFieldName1.Text, txtFieldValue1.Text);
                    }
                    if (!string.IsNullOrEmpty(txtFieldName2.Text) && !string.IsNullOrEmpty(txtFieldValue2.Text))
                    {
                        fullTextFields.Add(txtFieldName2.Text, txtFieldValue2.Text);
                    }
                }
                // Results use the context language and the database from the query string. The
                // free-text query, the location filter and the field pairs must all match.
                items = searcher.GetItems(new MultiFieldSearchParam
                {
                    RelatedIds = "",
                    TemplateIds = "",
                    LocationIds = location,
                    FullTextQuery = txtQuery.Text,
                    Language = Sitecore.Context.Language.Name,
                    Database = database.Name,
                    Refinements = fullTextFields?.Select(f => new MultiFieldSearchParam.Refinement(f.Key, f.Value)).ToList(),
                    Condition = QueryOccurance.Must,
                }, QueryOccurance.Must,
                false,
                "",
                true,
                0,
                0);

                var endTime = DateTime.Now;
                var ts = endTime.Subtract(startTime);
                // TimeSpan.ToString uses the constant format, so a result could read "12 results
                // in 00:00:00.0312500".
                this.ltlResultCount.Text = $"{items.Count} results in {ts.ToString()}";
                this.rptResult.DataSource = items;
                this.rptResult.DataBind();
            }
        }
#pragma warning restore IDE1006 // Naming Styles

        #endregion Methods
    }
}
