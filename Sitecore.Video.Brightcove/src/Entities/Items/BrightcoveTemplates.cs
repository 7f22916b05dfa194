using Sitecore.Data;
using Sitecore.Diagnostics;
using Sitecore.Pipelines;
using Sitecore.Globalization;

namespace Sitecore.Video.Brightcove.Entities.Items
{
  /// <summary>
  /// Sits template ids for brightcove entities
  /// </summary>
  public class BrightcoveTemplates
  {
    #region Constructors

    /// <summary>
    /// Protected constructor: the only instances are the static fields below, each pairing a fixed
    /// template ID with a display name.
    /// </summary>
    protected BrightcoveTemplates(ID id, string description)
    {
      this.ID = id;
      this.Description = description;
    }
    #endregion


    /// <summary>
    /// Code that checks template IDs compares against this value, so it must match the template
    /// item's ID in the content tree.
    /// </summary>
    public ID ID { get; private set; }

    /// <summary>
    /// Each Description matches the template's name as it appears in the tree.
    /// </summary>
    public string Description { get; private set; }

    /// <summary>
    /// Library Folder Template
    /// </summary>
    public static readonly BrightcoveTemplates LibraryFolder =
      new BrightcoveTemplates(new ID("{7D1B9482-01D7-4DFF-97DA-E83665D07F15}"), "Brightcove Library Folder");

    /// <summary>
    /// Settings Folder Template
    /// </summary>
    public static readonly BrightcoveTemplates SettingsFolder =
      new BrightcoveTemplates(new ID("{48FD227F-0517-40EA-AA7D-0A7A094F4FF9}"), "Brightcove Settings Folder");

    /// <summary>
    /// Account Folder Template
    /// </summary>
    public static readonly BrightcoveTemplates AccountFolder =
      new BrightcoveTemplates(new ID("{CF69F1EE-1E8D-4F1F-97E5-56AD4E76A6CF}"), "Brightcove Account Folder");

    /// <summary>
    /// Player Library Template
    /// </summary>
    public static readonly BrightcoveTemplates PlayerLibrary =
      new BrightcoveTemplates(new ID("{183B5B65-8DBF-406C-BB76-39BD583CFC66}"), "Brightcove Video Player Library");

    /// <summary>
    /// Player Template
    /// </summary>
    public static readonly BrightcoveTemplates Player =
      new BrightcoveTemplates(new ID("{DF96351F-57ED-4C37-93BB-9E0BE8EE2D44}"), "Brightcove Player");

    /// <summary>
    /// Video Player Template
    /// </summary>
    public static readonly BrightcoveTemplates VideoPlayer =
      new BrightcoveTemplates(new ID("{C2124624-F14B-4491-9FF0-149A19F7D41D}"), "Brightcove Video Player");

    /// <summary>
    /// Playlist Player Template
    /// </summary>
    public static readonly BrightcoveTemplates PlaylistPlayer =
      new BrightcoveTemplates(new ID("{3A8BFA15-A9DC-4E02-B4EE-6D93C5D03BFD}"), "Brightcove Playlist Player");

    /// <summary>
    /// Library Management Folder Template
    /// </summary>
    public static readonly BrightcoveTemplates LibraryManagementFolder =
      new BrightcoveTemplates(new ID("{6AF97942-19A9-498F-80ED-3C62BCAC42C3}"), "Brightcove Library Management Folder");

    /// <summary>
    /// Tag Folder Template
    /// </summary>
    public static readonly BrightcoveTemplates TagFolder =
      new BrightcoveTemplates(new ID("{1AB8F9CB-2963-425B-B922-ED6D1F5EA86B}"), "Brightcove Tag Folder");

    /// <summary>
    /// Tag Template
    /// </summary>
    public static readonly BrightcoveTemplates Tag =
      new BrightcoveTemplates(new ID("{0AA95C4E-4C9C-4808-BA22-8D0221F2EE1E}"), "Brightcove Tag");

    /// <summary>
    /// Playlist Library Template
    /// </summary>
    public static readonly BrightcoveTemplates PlaylistLibrary =
      new BrightcoveTemplates(new ID("{F5A95DB9-F078-4056-8E8F-40EF62238480}"), "Brightcove Playlist Library");

    /// <summary>
    /// Playlist Template
    /// </summary>
    public static readonly BrightcoveTemplates Playlist =
      new BrightcoveTemplates(new ID("{B43E8881-DAD6-42A7-B091-7165184DB1D1}"), "Brightcove Playlist");

    /// <summary>
    /// Video Library Template
    /// </summary>
    public static readonly BrightcoveTemplates VideoLibrary =
      new BrightcoveTemplates(new ID("{92ED4902-BDEE-495F-BE30-4B9D8C4D1532}"), "Brightcove Video Library");

    /// <summary>
    /// Video Template
    /// </summary>
    public static readonly BrightcoveTemplates Video =
      new BrightcoveTemplates(new ID("{5A2C6142-4BCE-4546-9392-64E25F0CE5CE}"), "Brightcove Video");

    /// <summary>
    /// System Settings Folder Template
    /// </summary>
    public static readonly BrightcoveTemplates SystemSettingsFolder =
      new BrightcoveTemplates(new ID("{D274E8F1-E2D4-467D-A973-E4F9B3917101}"), "Brightcove System Settings Folder");

    /// <summary>
    /// Modal Link Settings Template
    /// </summary>
    public static readonly BrightcoveTemplates ModalLinkSettings =
      new BrightcoveTemplates(new ID("{5C15117B-971E-4B71-A50D-5740C6B95BB8}"), "Brightcove Modal Link Settings");

    /// <summary>
    /// Link Attribute Template
    /// </summary>
    public static readonly BrightcoveTemplates LinkAttribute =
      new BrightcoveTemplates(new ID("{B221DF14-3FBB-413B-BC90-CE6DAD737493}"), "Brightcove Link Attribute");

    /// <summary>
    /// Link Querystring Template
    /// </summary>
    public static readonly BrightcoveTemplates LinkQuerystring =
      new BrightcoveTemplates(new ID("{03B5A2BB-AE70-4B01-9C94-1620A67CAED0}"), "Brightcove Link Querystring");

  }
}
