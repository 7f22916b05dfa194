/*
 * Searches a fixed search index through scSearchContrib's QueryRunner and renders the matching
 * items as an HTML ordered list into page labels. On the first request it shows items last updated
 * by the current user, and it pre-fills the user filters and date pickers. On postback the Run
 * button combines three parameters: a base one (language, location and database from the query
 * string, plus full text), an optional date-range one and an optional user one. Filter builders
 * with no active criteria return null, and that null is still placed in the parameter array. Each
 * result link posts a search:launchresult command to the parent form.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using Sitecore.Configuration;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Search;
using Sitecore.StringExtensions;
using Sitecore.Web;

using scSearchContrib.Searcher;
using scSearchContrib.Searcher.Parameters;

using Calendar = ComponentArt.Web.UI.Calendar;

#endregion

namespace Sitecore.SharedSource.ContentSilo.Forms
{
    #region

    #endregion

    // ReSharper disable once InconsistentNaming
    public class SiloViewer : Page
    {
        #region Public methods

        #region Protected properties

        /// <summary>
        /// Criteria shared by both searches: language ("la"), location ("id") and database ("db")
        /// come from the query string, and full text comes from the text box.
        /// </summary>
        protected SearchParam GetBasicSearchParam()
        {
            return new SearchParam
                {
                    Language = this.Lang,
                    LocationIds = this.LocationFilter,
                    FullTextQuery = this.FullTextQuery,
                    Database = this.Db
                };
        }

        /// <summary>
        /// All four picker dates are read up front, but a range is added only for a checked filter.
        /// </summary>
        protected SearchParam GetDateRangeSearchParam()
        {
            var updatedFrom = this.UpdatedPickerFrom.SelectedDate;
            var updatedTo = this.UpdatedPickerTo.SelectedDate;
            var createdFrom = this.CreatedPickerFrom.SelectedDate;
            var createdTo = this.CreatedPickerTo.SelectedDate;
            var source = new List<DateRangeSearchParam.DateRange>();

            // "__updated" and "__created" are Sitecore's standard statistics fields, so each range
            // matches on the item's update or creation time.
            if (this.UpdatedFilterCheckbox.Checked)
            {
                source.Add(new DateRangeSearchParam.DateRange("__updated", updatedFrom, updatedTo));
            }

            if (this.CreatedFilterCheckbox.Checked)
            {
                source.Add(new DateRangeSearchParam.DateRange("__created", createdFrom, createdTo));
            }

            // With neither box checked this returns null, and GetItems still puts that null into
            // the array it hands to QueryRunner.
            if (source.Count() >= 1)
            {
                // Must makes every added range a required clause, so with both boxes checked an
                // item has to fall inside both windows.
                return new DateRangeSearchParam
                    {
                        Ranges = source,
                        Condition = QueryOccurance.Must,
                        Database = this.Db
                    };
            }

            return null;
        }

        #region Protected methods

        /// <summary>
        /// The array order is base, date range, then user filter; either of the last two may be
        /// null when its criteria are empty.
        /// </summary>
        protected virtual List<SkinnyItem> GetItems()
        {
            var searchParam = this.GetBasicSearchParam();
            var timeframeSearchParam = this.GetTimeframeSearchParam();
            var dateRangeSearchParam = this.GetDateRangeSearchParam();

            using (var queryRunner = new QueryRunner(this.IndexName))
            {
                // Same call shape as GetLastUpdated, but with an empty string where that method
                // passes "__updated", and 0 where it passes the top count.
                return queryRunner.GetItems(
                    new[]
                        {
                            searchParam,
                            dateRangeSearchParam,
                            timeframeSearchParam
                        },
                    int.MaxValue,
                    false,
                    string.Empty,
                    true,
                    0,
                    0);
            }
        }

        /// <summary>
        /// Differs from GetItems in its refinement on the current user, the "__updated" argument
        /// and the top value (5 from ShowLatestItems) passed on to QueryRunner.
        /// </summary>
        protected virtual List<SkinnyItem> GetLastUpdated(int days = 2, int top = 5)
        {
            var searchParam = this.GetBasicSearchParam();
            // LocalName is the Sitecore user name without its domain, so the "__updated by" field
            // is matched against the bare name.
            var refinements = new List<MultiFieldSearchParam.Refinement>
                {
                    new MultiFieldSearchParam.Refinement(
                        "__updated by", Sitecore.Context.User.LocalName)
                };
            var multiFieldSearchParam = new MultiFieldSearchParam
                {
                    Refinements = refinements,
                    Condition = QueryOccurance.Must,
                    Database = this.Db
                };

            using (var queryRunner = new QueryRunner(this.IndexName))
            {
                return queryRunner.GetItems(new[] { searchParam, multiFieldSearchParam }, int.MaxValue, false, "__updated", true, 0, top);
            }
        }

        /// <summary>
        /// Builds a filter on users rather than on time, from the two user text boxes; empty boxes
        /// are skipped, and with both empty it returns null.
        /// </summary>
        protected SearchParam GetTimeframeSearchParam()
        {
            var refinements = new List<MultiFieldSearchParam.Refinement>();

            if (!this.updatedUser.Text.IsNullOrEmpty())
            {
                refinements.Add(new MultiFieldSearchParam.Refinement("__updated by", this.updatedUser.Text));
            }

            if (!this.createdUser.Text.IsNullOrEmpty())
            {
                refinements.Add(new MultiFieldSearchParam.Refinement("__created by", this.createdUser.Text));
            }

            // Both refinements use Must, so when both boxes are filled an item must match the
            // updater and the creator at once.
            if (refinements.Count() >= 1)
            {
                return new MultiFieldSearchParam
                    {
                        Refinements = refinements,
                        Condition = QueryOccurance.Must,
                        Database = this.Db
                    };
            }

            return null;
        }

        /// <summary>
        /// The defaults are set only on the first request; running them on postback would overwrite
        /// the user's entries before RunButton_Click reads them, since Page_Load runs before click
        /// handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                this.ShowLatestItems();
                this.PopulateUpdatedBy();
                this.PopulateCreatedBy();
                this.PopulateCalendars();
            }
        }

        /// <summary>
        /// The default window for both filters is the last 24 hours up to the moment the page first
        /// loads.
        /// </summary>
        protected virtual void PopulateCalendars()
        {
            this.UpdatedPickerFrom.SelectedDate = DateTime.Now.AddDays(-1);
            this.UpdatedPickerTo.SelectedDate = DateTime.Now;
            this.CreatedPickerFrom.SelectedDate = DateTime.Now.AddDays(-1);
            this.CreatedPickerTo.SelectedDate = DateTime.Now;
        }

        protected virtual void PopulateCreatedBy()
        {
            this.createdUser.Text = Sitecore.Context.User.LocalName;
        }

        protected virtual void PopulateUpdatedBy()
        {
            this.updatedUser.Text = Sitecore.Context.User.LocalName;
        }

        /// <summary>
        /// A null list leaves the label untouched; otherwise its text is replaced. Results whose
        /// GetItem returns null are dropped.
        /// </summary>
        protected virtual void RenderItemDetails(Label label, IEnumerable<SkinnyItem> skinnyItems)
        {
            if (skinnyItems != null)
            {
                label.Text = string.Empty;

                label.Text += "<ol>";
                foreach (var item in skinnyItems.Select(s => s.GetItem()).Where(i => i != null))
                {
                    // The path or ID is JavaScript-encoded because it sits inside the onclick
                    // string literal, while the name and updater are HTML-encoded for the link
                    // text; the date uses the current culture's short format.
                    label.Text +=
                        ("<li>" + @"<a onclick=""scForm.getParentForm().postRequest('','','','search:launchresult(url={0})'); return false;"" href=""#"">{1} - Updated by: {2} - Updated on: {3}</a></li>")
                        .FormatWith(
                            new object[]
                                {
                                    System.Web.HttpUtility.JavaScriptStringEncode(item.Uri.GetPathOrId()),
                                    System.Web.HttpUtility.HtmlEncode(item.DisplayName),
                                    System.Web.HttpUtility.HtmlEncode(item.Statistics.UpdatedBy),
                                    item.Statistics.Updated.ToShortDateString()
                                });
                }

                label.Text += "</ol>";
            }
        }

        /// <summary>
        /// Writes the result count and elapsed time, and switches the CSS class when the time is
        /// over the limit.
        /// </summary>
        protected virtual void RenderTimingSummary(Label label, int count, TimeSpan ts)
        {
            label.Text = string.Empty;

            label.Text += "<br />" + "Processed {0} results".FormatWith(count);

            // Milliseconds is padded to at least two digits, so 5 ms shows as "05" and 123 ms as
            // "123".
            var time = string.Format(
                "{0:00}:{1:00}:{2:00}.{3:00}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);

            label.CssClass = "normal-timing";

            // A tick is 100 ns, so 1,500,000 ticks is 150 ms; a 0.2 s fetch (2,000,000 ticks) gets
            // exceeded-timing.
            if (ts.Ticks > 1500000L)
            {
                label.CssClass = "exceeded-timing";
            }

            label.Text += "<br />" + "Fetching done in {0}<br />".FormatWith(time);
        }

        /// <summary>
        /// Only the GetItems call is timed; rendering is not.
        /// </summary>
        protected virtual void RunButton_Click(object sender, EventArgs e)
        {
            var skinnyItems = new List<SkinnyItem>();
            var myTimer = new Stopwatch();

            try
            {
                myTimer.Start();
                skinnyItems.AddRange(this.GetItems());
                myTimer.Stop();

                this.RenderItemDetails(this.ResultLabel, skinnyItems);
            }
            catch (Exception)
            {
                // The label gets an error text, and the exception is rethrown so it still reaches
                // the page's error handling.
                this.ResultLabel.Text = "There was an error running search.";
                throw;
            }
            finally
            {
                // Stops the timer too when GetItems throws before reaching the Stop inside the try
                // block.
                myTimer.Stop();
            }
        }

        /// <summary>
        /// Same error pattern as RunButton_Click, writing into the LastUpdated label instead.
        /// </summary>
        protected virtual void ShowLatestItems()
        {
            var skinnyItems = new List<SkinnyItem>();

            try
            {
                skinnyItems.AddRange(this.GetLastUpdated(2, 5));

                this.RenderItemDetails(this.LastUpdated, skinnyItems);
            }
            catch (Exception)
            {
                this.LastUpdated.Text = "There was an error during execution.";
                throw;
            }
        }

        #endregion

        protected string Db
        {
            get
            {
                return WebUtil.GetQueryString("db");
            }
        }

        protected string FullTextQuery
        {
            get
            {
                return this.FullTextQueryTextBox.Text;
            }
        }

        /// <summary>
        /// The index name is fixed, so every query on this page runs against that one index.
        /// </summary>
        protected string IndexName
        {
            get
            {
                return "brightcove";
            }
        }

        protected string Lang
        {
            get
            {
                return WebUtil.GetQueryString("la");
            }
        }

        protected string LocationFilter
        {
            get
            {
                return WebUtil.GetQueryString("id");
            }
        }

        /// <summary>
        /// Falls back to the "master" database when the lookup for the "db" value yields null.
        /// </summary>
        protected Database ContentDatabase
        {
            get
            {
                return Factory.GetDatabase(this.Db) ?? Factory.GetDatabase("master");
            }
        }
        #endregion

        #endregion

        #region Protected methods

        /// <summary>
        /// Control fields that ASP.NET binds from the page markup by matching IDs.
        /// </summary>
        protected Panel BasicFilterPanel;

        protected Panel CreatedFilterPanel;

        protected Panel LastUpdatedPanel;

        protected Panel OuterPanel;

        protected Panel ResultPanel;

        protected Panel UpdatedFilterPanel;

        protected Calendar CreatedCalendarFrom;

        protected Calendar CreatedCalendarTo;

        protected CheckBox CreatedFilterCheckbox;

        /// <summary>
        /// The two Picker controls for creation are the ones read by GetDateRangeSearchParam and
        /// set by PopulateCalendars.
        /// </summary>
        protected Calendar CreatedPickerFrom;

        protected // ReSharper disable once RedundantDefaultMemberInitializer
            Calendar CreatedPickerTo = null;

        protected TextBox createdUser;

        protected TextBox FullTextQueryTextBox;

        protected Label LastUpdated;

        protected System.Web.UI.HtmlControls.HtmlForm mainform;

        protected Label ResultLabel;

        protected Button RunButton;

        protected Calendar UpdatedCalendarFrom;

        protected Calendar UpdatedCalendarTo;

        protected CheckBox UpdatedFilterCheckbox;

        /// <summary>
        /// The two Picker controls for updates supply the dates for the "__updated" range.
        /// </summary>
        protected Calendar UpdatedPickerFrom;

        protected // ReSharper disable once RedundantDefaultMemberInitializer
            Calendar UpdatedPickerTo = null;

        protected TextBox updatedUser;
        #endregion
    }
}
