namespace Sitecore.Ooyala.OoyalaControls.RTE
{
  using System;
  using System.Web;
  using Sitecore;
  using Sitecore.Data.Fields;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Text;
  using Sitecore.Web;
  using Sitecore.Web.UI;
  using Sitecore.Web.UI.Sheer;
  using Sitecore.Xml;
  using Sitecore.Web.UI.HtmlControls;

  /// <summary>
  /// The insert asset form.
  /// </summary>
  public class InsertAsset : InsertAssetForm
  {
    #region Fields

    /// <summary>
    /// The rendered video.
    /// </summary>
    protected Border RenderedVideo;

    /// <summary>
    /// The embeds.
    /// </summary>
    public string embeds;

    /// <summary>
    /// The player size, width and height.
    /// </summary>
    public Literal SizeOfPlayer, PlayerWidth, PlayerHeight;

    #endregion
    #region Properties

    /// <summary>
    /// Gets or sets Embeds.
    /// </summary>
    public string Embeds
    {
      get
      {
        // Cached on first read; later changes through the setter go only to ServerProperties and
        // are not seen while the cached field is set.
        return this.embeds ??
          (this.embeds =
          Context.ClientPage.ServerProperties["embeds"] == null ? string.Empty : Context.ClientPage.ServerProperties["embeds"].ToString());
      }

      set
      {
        Context.ClientPage.ServerProperties["embeds"] = value;
      }
    }

    #endregion
    #region Overrides

    /// <summary>
    /// Raises the load event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.Init();
    }
    /// <summary>
    /// The init.
    /// </summary>
    protected virtual void Init()
    {
      
      this.SearcherBox.OnSelect = "ItemSelected";
     
      
    }

    /// <summary>
    /// Called when the Ok button has been pressed.
    /// </summary>
    /// <param name="sender">Sender.</param><param name="args">Arguments.</param>
    protected override void OnOK(object sender, EventArgs args)
    {
      Assert.ArgumentNotNull(sender, "sender");
      Assert.ArgumentNotNull(args, "args");
      int width;
      // TryParse sets the value to 0 on bad or empty input, which the floor below then raises to
      // 15.
      int.TryParse(PlayerWidth.Value, out width);
      

      int height;
      int.TryParse(PlayerHeight.Value, out height);

      // Sizes of 15 or less are raised to a minimum of 15 pixels.
      if (width <= 15)
      {
        width = 15;
      }

      if (height <= 15)
      {
        height = 15;
      }


        // The frame is 5 pixels larger than the player in each direction, so the player fits
        // without scrollbars; for example a 640 by 360 player gets a 645 by 365 frame. The query
        // string takes height before width.
        var result = string.Format("<iframe scrolling='no' width='{0}px' height='{1}px' style='padding:0; border:none' src=\'/sitecore modules/Web/Ooyala/Sitecore.Ooyala/Layouts/OoyalaVideoPlayer/Default.aspx?height={2}&width={3}&embedCode={4}\'></iframe>", width + 5, height + 5, height, width, Value);

      // Escaped so the markup passes as a single JavaScript string argument to scClose.
      SheerResponse.Eval("scClose(" + StringUtil.EscapeJavascriptString(result) + ")");
    }

    /// <summary>
    /// Called when the Cancel button has been pressed.
    /// </summary>
    /// <param name="sender">Sender.</param><param name="args">Arguments.</param>
    protected override void OnCancel(object sender, EventArgs args)
    {
      Assert.ArgumentNotNull(sender, "sender");
      Assert.ArgumentNotNull(args, "args");
      SheerResponse.Eval("scCancel()");
    }


    #endregion

  }
}
