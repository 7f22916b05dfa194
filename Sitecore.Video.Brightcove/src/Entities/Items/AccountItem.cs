using System.Linq;
using Sitecore.Video.Brightcove.Communication;
using Sitecore.Video.Brightcove.Communication.Outbound;

namespace Sitecore.Video.Brightcove.Entities.Items
{
  using Sitecore.Data.Items;

  /// <summary>
  /// Represents an Account Item in the Sitecore Content Tree
  /// </summary>
  public class AccountItem : CustomItem
  {
    #region Private Fields
    /// <summary>
    /// Cached after the first read; later edits to the Publisher ID field are not seen by this
    /// instance.
    /// </summary>
    private ApiAccountSettings _ApiAccountSettings;
    private Item _libraryManagementFolder;
    #endregion

    #region Constructors
    public AccountItem(Item innerItem) : base(innerItem){}
    #endregion

    #region Static Methods
    public static implicit operator AccountItem(Item item)
    {
      // Yields null unless the item is non-null and its Publisher ID field parses as a long, so
      // callers must check for null after the cast.
      return HasPublisherId(item) ? new AccountItem(item) : null;
    }

    private static bool HasPublisherId(Item item)
    {
      long pubId = 0;
      return item != null && long.TryParse(item["Publisher ID"], out pubId);
    }
    #endregion

    #region Properties

    /// <summary>
    /// Settings are looked up by PublisherId on the first read and then reused.
    /// </summary>
    public virtual ApiAccountSettings ApiAccountSettings
    {
      get
      {
        if (this._ApiAccountSettings == null)
        {
          this._ApiAccountSettings = VideoOutboundManager.GetApiAccountSettings(this.PublisherId);
        }

        return this._ApiAccountSettings;
      }
    }

    /// <summary>
    /// Account Publisher Id
    /// </summary>
    public long PublisherId
    {
      get
      {
          long id = 0L;
          // A missing or non-numeric field gives 0.
          long.TryParse(InnerItem["Publisher ID"], out id);
          return id;
      }
      set { this.InnerItem["Publisher ID"] = value.ToString(); }
    }

    /// <summary>
    /// Playlist library folder
    /// </summary>
    public PlaylistLibraryItem PlaylistLib
    {
      get
      {
          // Matches by template name, not ID, on the cached library management folder; a null
          // result still yields a wrapper around null.
          Item libraryItem = GetChildByTemplate(this.BrightcoveLibraryManagementFolder, "Playlist Library");
          return new PlaylistLibraryItem(libraryItem);
      }
    }

    /// <summary>
    /// Video library folder
    /// </summary>
    public VideoLibraryItem VideoLib
    {
      get
      {
          Item libraryItem = GetChildByTemplate(this.BrightcoveLibraryManagementFolder, "Video Library");
          return new VideoLibraryItem(libraryItem);
      }
    }

    /// <summary>
    /// Tag folder
    /// </summary>
    public TagFolderItem TagFolder
    {
      get
      {
          // The cast goes through TagFolderItem's conversion from Item, which may get null when no
          // child has this template name.
          return (TagFolderItem)GetChildByTemplate(this.BrightcoveLibraryManagementFolder, "Brightcove Tag Folder");
      }
    }

    /// <summary>
    /// Library Management Folder
    /// </summary>
    public virtual Item BrightcoveLibraryManagementFolder
    {
      get
      {
        if (this._libraryManagementFolder == null)
        {
          // Found by template ID and cached; if none is found it stays null and is looked up again
          // on the next read.
          _libraryManagementFolder = VideoEntityManager.GetChildByTemplateId(InnerItem, BrightcoveTemplates.LibraryManagementFolder.ID);
        }
        return this._libraryManagementFolder;
      }
    }

    /// <summary>
    /// Returns first child item of a specified template
    /// </summary>
    /// <param name="templateName">Name of Brightcove template</param>
    /// <returns>Sitecore item</returns>
    protected virtual Item GetChildByTemplate(string templateName)
    {
        return GetChildByTemplate(this.InnerItem, templateName);
    }

    /// <summary>
    /// Returns first child item of a specified template
    /// </summary>
    /// <param name="parent">Parent/source item</param>
    /// <param name="templateName">Name of Brightcove template</param>
    /// <returns></returns>
    protected virtual Item GetChildByTemplate(Item parent, string templateName)
    {
        // Any failure, such as a null parent, returns null instead of throwing.
        try
        {
            return parent.GetChildren()
                .FirstOrDefault(c => string.Equals(c.TemplateName, templateName));
        }
        catch
        {
            return null;
        }
    }
    #endregion

  }
}
