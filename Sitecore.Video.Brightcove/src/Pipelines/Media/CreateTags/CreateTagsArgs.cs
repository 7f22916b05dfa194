/*
 * Holds the tag names, the new tag names and items, and the folder and template used by a
 * tag-creation pipeline.
 */
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Pipelines;
using Sitecore.Video.Brightcove.Entities.Items;

namespace Sitecore.Video.Brightcove.Pipelines.Media.CreateTags
{
  public class CreateTagsArgs : PipelineArgs
  {
    #region Constructors

    /// <summary>
    /// TagItemTemplateId defaults to the Brightcove tag template and can be replaced before the
    /// pipeline runs; the lists are not created here, so they stay null until assigned.
    /// </summary>
    public CreateTagsArgs()
    {
      this.TagItemTemplateId = BrightcoveTemplates.Tag.ID;
    }

    #endregion

    #region Properties

    public bool WasError { get; set; }

    public List<string> NewTagNames { get; set; }

    public List<Sitecore.Data.Items.Item> NewTagItems { get; set; }

    public List<string> TagNames { get; set; }

    public ID TagItemTemplateId { get; set; }

    public TagFolderItem TagFolderItem { get; set; }

    #endregion
  }
}
