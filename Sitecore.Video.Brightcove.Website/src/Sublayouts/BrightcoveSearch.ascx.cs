/*
 * Provides a content-editor search panel that queries a configured search index for items under
 * the folder named by the "id" query string. It lists each hit with a link that loads it, its
 * template name and its Brightcove id, and lets the user delete videos and playlists. Page_Load
 * attaches the repeater handlers, resolves the database and location from the query string, and on
 * first load fills the template filter only for account folders. A search click, or a finished
 * delete, rebinds the list through BindSearchList. Each bound row is then filled by the
 * ItemDataBound handler using the markup, id and delete-button helpers.
 */
namespace Sitecore.Video.Brightcove.Website.Sublayouts
{
	using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Web;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using Data;
  using Data.Items;
  using Pipelines;
  using scSearchContrib.Searcher;
  using scSearchContrib.Searcher.Parameters;
  using scSearchContrib.Searcher.Utilities;
  using Sitecore.Configuration;
  using Sitecore.Diagnostics;
  using Sitecore.Pipelines;
  using Sitecore.Resources;
  using Entities.Items;
  using Pipelines.ItemDeleting;
  using UI;

  public class BrightcoveSearch : UserControl
  {
    /// <summary>
    /// ID string of the folder from the "id" query string, or an empty string when no item is
    /// found; it is passed as the search location.
    /// </summary>
    private string locId;

    /// <summary>
    /// Resolved from the "database" query string on every load; InitButtonDelete checks its name
    /// before offering deletes.
    /// </summary>
    protected Database Database;
    protected PlaceHolder phTemplateSearch;
    protected DropDownList ddlTemplateSearch;
    protected TextBox txtQuery;
    protected Button btnSearch;
    protected Literal ltlResultCount;
    protected Repeater rptResult;

    protected virtual void Page_Load(object sender, EventArgs e)
    {
      // Event subscriptions do not survive between requests, so they are attached on every load,
      // postbacks included; without this the delete command would never reach
      // rptResult_ItemCommand.
      rptResult.ItemDataBound += new RepeaterItemEventHandler(rptResult_ItemDataBound);
      rptResult.ItemCommand += new RepeaterCommandEventHandler(rptResult_ItemCommand);

      Database = Factory.GetDatabase(Request.QueryString["database"]);
      var accountFolderItem = Database.GetItem(Sitecore.Data.ID.Parse(Request.QueryString["id"]));
      locId = accountFolderItem != null ? accountFolderItem.ID.ToString() : "";

      // only populate the values the first time.
      if (!IsPostBack && ddlTemplateSearch.Items.Count == 0)
      {
        // if account folder, search on all search types options available
        if (accountFolderItem != null && accountFolderItem.TemplateID == BrightcoveTemplates.AccountFolder.ID)
        {
          // "All" carries an empty value, so an empty string is sent as TemplateIds when it is
          // chosen.
          ddlTemplateSearch.Items.Add(new ListItem("All", ""));
          ddlTemplateSearch.Items.Add(new ListItem("Playlist Data Sources", BrightcoveTemplates.PlaylistPlayer.ID.ToString()));
          ddlTemplateSearch.Items.Add(new ListItem("Video Data Sources", BrightcoveTemplates.VideoPlayer.ID.ToString()));
          ddlTemplateSearch.Items.Add(new ListItem("Playlists", BrightcoveTemplates.Playlist.ID.ToString()));
          ddlTemplateSearch.Items.Add(new ListItem("Tags", BrightcoveTemplates.Tag.ID.ToString()));
          ddlTemplateSearch.Items.Add(new ListItem("Videos", BrightcoveTemplates.Video.ID.ToString()));
        }
        else
        {
          // hide the template options
          phTemplateSearch.Visible = false;
        }
      }
    }

    protected virtual void btnSearch_Click(object sender, EventArgs e)
    {
      BindSearchList();
    }
    protected virtual void BindSearchList()
    {      
      // When the filter is hidden the dropdown has no items, so SelectedValue is an empty string,
      // the same as "All".
      var templateId = ddlTemplateSearch.SelectedValue;
      var indexName = Settings.GetSetting("Brightcove.Search.Index.Name");
      using (var runner = new QueryRunner(indexName))
      {
        var watch = new Stopwatch();
        watch.Start();

        List<SkinnyItem> results = null;
        // The index is always queried against "master", whatever database the query string named.
        results = runner.GetItems(new SearchParam
        {
          RelatedIds = string.Empty,
          TemplateIds = templateId,
          LocationIds = this.locId,
          FullTextQuery = this.txtQuery.Text,
          Language = Sitecore.Context.Language.Name,
          Database = "master",
          Condition = Sitecore.Search.QueryOccurance.Must
        }, Sitecore.Search.QueryOccurance.Must, false, "", true, 0, 0);

        watch.Stop();

        // For example, 12 hits taking 45 ms read as "12 results in 00:00:00.0450000", since the
        // elapsed TimeSpan is formatted directly.
        this.ltlResultCount.Text = string.Format("{0} results in {1}", results.Count, watch.Elapsed);
        // Search hits are turned into Sitecore items before binding, because the row handler only
        // fills rows whose DataItem is an Item.
        var searchList = SearchHelper.GetItemListFromInformationCollection(results);
        rptResult.DataSource = searchList;
        rptResult.DataBind();
      }     
    }

    protected virtual void rptResult_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
      var item = e.Item.DataItem as Item;
      // Header, footer and separator rows have no data item and are skipped here.
      if (item == null)
      {
        return;
      }

      // handle the item result and markup for item locations
      Label lblResult = (Label)e.Item.FindControl("lblItemName");
      lblResult.Text = this.GetSearchResultItemMarkup(item);

      // get the template name of the item result
      Label lblItemType = (Label)e.Item.FindControl("lblItemType");
      lblItemType.Text = item.TemplateName;

      Label lblResultBrightcoveId = (Label)e.Item.FindControl("lblBrightcoveId");
      lblResultBrightcoveId.Text = this.GetBrightcoveId(item);

      // check to see if we should enable the delete button on the result
      ImageButton btnDelete = (ImageButton)e.Item.FindControl("btnDelete");
      this.InitButtonDelete(btnDelete, item);
    }

    /// <summary>
    /// Shows the row's delete button only in master, only for videos and playlists, and only if the
    /// user may delete the item; otherwise the button is left as it was.
    /// </summary>
    protected virtual void InitButtonDelete(ImageButton imgButton, Item item)
    {
      // don't allow deletions from anything other than master
      if (this.Database.Name != "master")
      {
        return;
      }

      // only allow deletions on videos/playlists that we have rights for.
      if (item.Access.CanDelete() &&
              (item.TemplateID == BrightcoveTemplates.Video.ID ||
               item.TemplateID == BrightcoveTemplates.Playlist.ID))
      {
        imgButton.Visible = true;
        imgButton.CommandArgument = item.ID.ToString();
        // The display name is JavaScript-encoded so quotes in it cannot break the confirm script;
        // cancelling the dialog returns false and stops the postback.
        imgButton.OnClientClick = string.Format("return confirm('Are you sure you want to delete \"{0}\"?');", HttpUtility.JavaScriptStringEncode(item.DisplayName));
      }
    }

    protected virtual string GetSearchResultItemMarkup(Item item)
    {
      // Posts an item:load command to the editor's parent form for this exact ID, version and
      // language; "return false" keeps the "#" link from navigating.
      var link = string.Format("scForm.getParentForm().postRequest('','','','item:load(id={0},version={1},language={2})'); return false;",
        item.ID, item.Version, item.Language);
      var text = HttpUtility.HtmlEncode(item.DisplayName);
      return string.Format("<a href=\"#\" onclick=\"{0}\">{1}</a>", link, text);
    }

    /// <summary>
    /// Returns null for other templates, or for a data source with no Player ancestor; data sources
    /// report their player's Brightcove id rather than their own.
    /// </summary>
    protected virtual string GetBrightcoveId(Item item)
    {
      string result = null;
      if (item.TemplateID == BrightcoveTemplates.Playlist.ID)
      {
        var playlist = new PlaylistItem(item);
        result = playlist.BrightcoveId.ToString();
      
      }
      else if (item.TemplateID == BrightcoveTemplates.Video.ID)
      {
        var video = new VideoItem(item);
        result = video.BrightcoveId.ToString();
      }
      else if (item.TemplateID == BrightcoveTemplates.VideoPlayer.ID ||
        item.TemplateID == BrightcoveTemplates.PlaylistPlayer.ID)
      {
        // get the parent player, and work from there.
        var player = VideoEntityManager.GetFirstAncestor(item, BrightcoveTemplates.Player.ID);
        if (player != null)
        {
          var playerItem = new PlayerItem(player);
          result = playerItem.BrightcoveId.ToString();
        }
      }

      return result;
    }

    protected virtual void rptResult_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
      // delete the item
      if (e.CommandName == "Delete" && MainUtil.IsID(e.CommandArgument.ToString()))
      {
        var item = Factory.GetDatabase("master").GetItem(e.CommandArgument.ToString());
        var args = new BrightcoveItemDeletingArgs(item);
        CorePipeline.Run("brightcoveItemDeleting", args);
        // The search is rerun so that the deleted item drops out of the list.
        this.BindSearchList();
      }
    }
  }
}
