/*
 * Carries state through the video-import pipeline: the service data and library item go in,
 * CreateVideoItemIfNeeded fills VideoItem and WasCreated, and SetVideoItemFields writes the data
 * onto that item.
 */
using Sitecore.Data;
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound.Data;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Pipelines.Items.ImportVideo
{
  /// <summary>
  /// The constructor defaults the video template, which CreateVideoItemIfNeeded uses for new items.
  /// </summary>
  public class ImportVideoArgs : PipelineArgs
  {
    public ImportVideoArgs()
    {
      this.VideoItemTemplateId = BrightcoveTemplates.Video.ID;
    }

    #region Properties

    public VideoData VideoData { get; set; }

    public UpdateType UpdateType { get; set; }

    public bool WasError { get; set; }

    public bool WasCreated { get; set; }

    public VideoItem VideoItem { get; set; }

    /// <summary>
    /// The existing-item lookup uses this id, while a new item's name and BrightcoveId come from
    /// VideoData.VideoId.
    /// </summary>
    public long VideoId { get; set; }

    public ID VideoItemTemplateId { get; set; }

    public VideoLibraryItem VideoLibraryItem { get; set; }

    #endregion
  }
}
