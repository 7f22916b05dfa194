namespace Sitecore.Video.Brightcove.Configuration
{
	using System.Web.Configuration;

	using Sitecore.Data;
	using Sitecore.Data.Items;
	using Sitecore.Shell;
	using Sitecore.Shell.Controls.RichTextEditor;

	using Telerik.Web.UI;

  /// <summary>
  /// The editor configuration.
  /// </summary>
  public class EditorConfiguration : global::Sitecore.Shell.Controls.RichTextEditor.EditorConfiguration
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EditorConfiguration"/> class. 
    /// </summary>
    /// <param name="item">
    /// The item.
    /// </param>
    public EditorConfiguration(Item item)
      : base(item)
    {
    }

    /// <summary>
    /// Setup filters.
    /// </summary>
    protected override void SetupFilters()
    {
      // Script removal is turned off before the base filters are set up, so script tags in
      // rich-text content are kept rather than stripped.
      Editor.DisableFilter(EditorFilters.RemoveScripts);
      base.SetupFilters();
    }
  }
}
