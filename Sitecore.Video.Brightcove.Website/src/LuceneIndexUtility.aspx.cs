/*
 * An administrator-only page for browsing and rebuilding Sitecore search indexes. On first load it
 * fills an index checklist and an index dropdown from the search configuration, and a language
 * dropdown from the content database; anyone else is redirected to the login path. The rebuild
 * button starts one background job per checked index, and each job runs a nested Builder that
 * rebuilds the index and then merges it into one segment. The search button runs a QueryRunner
 * query against the selected index and binds the results, with a count and the elapsed time.
 */
using System;
using System.Collections.Generic;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Sitecore.Video.Brightcove.Website
{
  using Lucene.Net.Analysis;
  using Lucene.Net.Index;
  using Lucene.Net.Store;
  using Sitecore.Configuration;
  using Sitecore.Diagnostics;
  using Sitecore.IO;
  using Sitecore.Jobs;
  using Sitecore.Search;
  using Sitecore.SecurityModel;
  using scSearchContrib.Searcher;
  using scSearchContrib.Searcher.Parameters;
  using Directory = Lucene.Net.Store.Directory;

  public class LuceneIndexUtility : System.Web.UI.Page
  {
    
    /// <summary>
    /// Holds only an index name, so a job can carry it; RebuildBtn_Click has the job call Rebuild
    /// by name.
    /// </summary>
    public class Builder
    {
      private string _indexName;

      public Builder(string indexName)
      {
        _indexName = indexName;
      }

      public void Rebuild()
      {
        Index index = SearchManager.GetIndex(_indexName);
        // A name that is not registered with SearchManager yields null, and the job then does
        // nothing.
        if (index != null)
        {
          index.Rebuild();
          // Passing false opens the writer in append mode, so the merge keeps the documents the
          // rebuild just wrote.
          Optimize(false, index.Directory, index.Analyzer);
        }
      }

      protected virtual void Optimize(bool recreate, Directory directory, Analyzer analyzer)
      {
        using (new IndexLocker(directory.MakeLock("write.lock")))
        {
          // Append mode needs an existing index, so an empty directory forces create mode even
          // when recreate is false.
          recreate |= !DirectoryReader.IndexExists(directory);
          // ForceMerge(1) collapses every segment into one, and disposing the writer commits the
          // result.
          using (var writer = new IndexWriter(directory, new IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_48, analyzer) { OpenMode = recreate ? OpenMode.CREATE : OpenMode.APPEND }))
            writer.ForceMerge(1);
        }
      }
    }

    /// <summary>
    /// Loaded lazily and then reused for the lifetime of this page instance.
    /// </summary>
    private IDictionary<string, Index> _searchIndexes;

    protected HtmlHead Head1;
    protected HtmlForm form1;
    protected DropDownList ddlIndexes;
    protected TextBox txtRoot;
    protected DropDownList ddlLanguages;
    protected TextBox txtFieldName1;
    protected TextBox txtFieldValue1;
    protected TextBox txtFieldName2;
    protected TextBox txtFieldValue2;
    protected TextBox txtTemplates;
    protected TextBox txtRelations;
    protected TextBox txtQuery;
    protected Button btnSearch;
    protected CheckBoxList cblIndexes;
    protected Button btnRebuild;
    protected Literal ltlResultCount;
    protected Repeater rptResult;

    protected void Page_Load(object sender, EventArgs e)
    {
      if (Sitecore.Context.IsLoggedIn && Sitecore.Context.User.IsAdministrator)
      {
        // Lists are filled only on the first request; postbacks keep their items and selections
        // through view state.
        if (!IsPostBack)
        {
          this.FillIndexCheckbox();
          this.FillIndexDDL();
          this.FillLangDDL();
        }
      }
      else
      {
        Response.Redirect("http://" + Request.Url.Authority + "/sitecore/login");
      }
    }

    protected void RebuildBtn_Click(object sender, EventArgs args)
    {
      foreach (ListItem li in cblIndexes.Items)
      {
        if (li.Selected)
        {
          // Each checked index gets its own job running Builder.Rebuild, and the page returns
          // without waiting for the jobs.
          var jobOptions = new JobOptions("RebuildSearchIndex", "index", Sitecore.Client.Site.Name, new Builder(li.Value), "Rebuild");
          // The finished job is kept in the job list for one minute.
          jobOptions.AfterLife = TimeSpan.FromMinutes(1);
          var job = JobManager.Start(jobOptions);
        }
      }
    }

    private IDictionary<string, Index> SearchIndexes
    {
      get
      {
        if (_searchIndexes == null)
        {
          var searchConfiguration = Factory.CreateObject("search/configuration", true) as SearchConfiguration;
          _searchIndexes = searchConfiguration.Indexes;
        }
        return _searchIndexes;
      }
    }

    private void FillIndexCheckbox()
    {
      foreach (var si in SearchIndexes)
      {
        this.cblIndexes.Items.Add(new ListItem(si.Key, si.Key));
      }
    }

    protected void FillIndexDDL()
    {
      foreach (var si in SearchIndexes)
      {
        this.ddlIndexes.Items.Add(new ListItem(si.Key, si.Key));
      }
      // Selects the last configured index, e.g. with three indexes the selected index is 2.
      this.ddlIndexes.SelectedIndex = SearchIndexes.Count - 1;
    }

    protected void FillLangDDL()
    {
      var langs = Sitecore.Context.ContentDatabase.GetItem("/sitecore/system/Languages");
      if (langs != null)
      {
        // The counter i tracks the position of each appended item, so the language matching the
        // context language becomes selected; if none matches, the first item stays selected.
        int i = 0;
        foreach (Sitecore.Data.Items.Item lang in langs.Children)
        {
          this.ddlLanguages.Items.Add(new ListItem(lang.Name, lang.Name));
          if (lang.Name.Equals(Sitecore.Context.Language.Name))
          {
            this.ddlLanguages.SelectedIndex = i;
          }
          i++;
        }
      }
    }

    protected List<scSearchContrib.Searcher.Parameters.MultiFieldSearchParam.Refinement> GetRefinements()
    {
      var refinements = new List<scSearchContrib.Searcher.Parameters.MultiFieldSearchParam.Refinement>();
      // A pair counts only when both the name and the value are filled; a name without a value is
      // skipped.
      if (!string.IsNullOrEmpty(txtFieldName1.Text) && !string.IsNullOrEmpty(txtFieldValue1.Text))
      {
        refinements.Add(new MultiFieldSearchParam.Refinement(txtFieldName1.Text, txtFieldValue1.Text));
      }
      if (!string.IsNullOrEmpty(txtFieldName2.Text) && !string.IsNullOrEmpty(txtFieldValue2.Text))
      {
        refinements.Add(new MultiFieldSearchParam.Refinement(txtFieldName2.Text, txtFieldValue2.Text));
      }
      return refinements;
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
      using (var runner = new QueryRunner(this.ddlIndexes.SelectedValue))
      {
        var start = DateTime.Now;
        List<SkinnyItem> results = null;
        // This uses the same test as GetRefinements, so the multi-field search runs only when at
        // least one refinement exists.
        if ( (!string.IsNullOrEmpty(txtFieldName1.Text) && !string.IsNullOrEmpty(txtFieldValue1.Text)) ||
          (!string.IsNullOrEmpty(txtFieldName2.Text) && !string.IsNullOrEmpty(txtFieldValue2.Text))   )
        {
          results = runner.GetItems(new MultiFieldSearchParam
          {
            RelatedIds = txtRelations.Text,
            TemplateIds = txtTemplates.Text,
            LocationIds = txtRoot.Text,
            FullTextQuery = txtQuery.Text,
            Language = ddlLanguages.SelectedValue,
            Refinements = GetRefinements(),
            Condition = Sitecore.Search.QueryOccurance.Must
          }, Sitecore.Search.QueryOccurance.Must, false, "", true, 0, 0);
        }
        else
        {
          results = runner.GetItems(new SearchParam
          {
            RelatedIds = txtRelations.Text,
            TemplateIds = txtTemplates.Text,
            LocationIds = txtRoot.Text,
            FullTextQuery = txtQuery.Text,
            Language = ddlLanguages.SelectedValue
          }, Sitecore.Search.QueryOccurance.Must, false, "", true, 0, 0);
        }
        // The timing covers only the query, not the data binding that follows.
        var end = DateTime.Now;
        TimeSpan elapsed = end.Subtract(start);
        // TimeSpan prints as hh:mm:ss with fractional seconds, e.g. "12 results in
        // 00:00:00.2500000".
        this.ltlResultCount.Text = results.Count + " results in " + elapsed.ToString();
        rptResult.DataSource = results;
        rptResult.DataBind();
      }
    }

  }
}
