/*
 * Holds fixed Sitecore.Data.ID values built from literal GUID strings and grouped into nested
 * static classes, so other code can name an item, a template or a field by a dotted path such as
 * Templates.Player.ShowShareButton instead of repeating the GUID. Two top-level classes share the
 * namespace: IDs, whose Items group holds two item IDs, and Templates, whose groups each list a
 * TemplateID and then any further IDs. Nothing here runs logic or keeps mutable state, and every
 * field is static readonly. Each field is set during its own class's type initialization, at or
 * before the first access to that class. No call order is needed, and each nested class
 * initializes on its own.
 */
using Sitecore.Data;

namespace Sitecore.Ooyala
{
  /// <summary>
  /// IDs declares no fields itself; only its nested Items class does, so a lookup reads
  /// IDs.Items.MediaLibrary or IDs.Items.RootItem.
  /// </summary>
  public static class IDs
  {
    public static class Items
    {
      /// <summary>
      /// Static field initializers run in textual order, so MediaLibrary is built before RootItem.
      /// If building either one throws, Items fails type initialization, and every later access to
      /// either field throws TypeInitializationException, not just the first.
      /// </summary>
      public static readonly Sitecore.Data.ID MediaLibrary = new Sitecore.Data.ID("{3D6658D8-A0BF-4E75-B3E2-D050FABCF4E1}");
      public static readonly Sitecore.Data.ID RootItem = new Sitecore.Data.ID("{5B802617-DE0A-4115-AF6B-BE15E8DE91BC}");
    }
  }
  /// <summary>
  /// Templates is a sibling of IDs, not nested in it, so its members are reached as
  /// Templates.Group.Field. Every group except ItemBuckets, which nests Bucket instead, has a
  /// TemplateID field, and the larger groups list further IDs after it.
  /// </summary>
  public static class Templates
  {
    public static class LabelList
    {
      /// <summary>
      /// LabelList, like PlayerList and MediaContent, carries only its TemplateID.
      /// </summary>
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{C9EB592D-6476-4242-9E50-9852EE01BE6F}");
    }

    public static class Label
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{27688BF8-B60C-4A6E-93B0-599B7BDC0CFF}");
      /// <summary>
      /// This field is itself named ID, while its type is written in full as Sitecore.Data.ID; the
      /// full name leaves no doubt that the type, not the field, is meant. The same holds in
      /// Player.
      /// </summary>
      public static readonly Sitecore.Data.ID ID = new Sitecore.Data.ID("{CE37EE7C-6631-429C-B466-1D4803FB72F6}");
      public static readonly Sitecore.Data.ID Name = new Sitecore.Data.ID("{BBE2AE8E-F9D8-4D56-9377-91C76DEEE5B4}");
      public static readonly Sitecore.Data.ID FullName = new Sitecore.Data.ID("{807478ED-23B6-4660-9CD9-F2EA4C303E97}");
      public static readonly Sitecore.Data.ID ParentId = new Sitecore.Data.ID("{B9A5CCC9-28C5-48E8-9100-741FA7F64AAE}");
      public static readonly Sitecore.Data.ID AssetsList = new Sitecore.Data.ID("{99E056BD-99EC-4760-8C72-42F51A6A8D67}");
    }

    public static class PlayerList
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{2CB73716-53B2-476E-A8FA-B880CCB0E3E9}");
    }

    /// <summary>
    /// Player is the largest group, with thirty IDs starting at TemplateID. Adding one means
    /// another static readonly field with its own GUID. Nothing in this file compares the GUIDs, so
    /// a repeated value would go unnoticed here.
    /// </summary>
    public static class Player
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{6C240DE6-045B-4BD4-B465-D9CF6B0D573C}");
      /// <summary>
      /// readonly only stops the field from being reassigned after type initialization; any code
      /// reading Templates.Player.ID gets the same reference each time.
      /// </summary>
      public static readonly Sitecore.Data.ID ID = new Sitecore.Data.ID("{9F781E0A-D0B7-4917-A699-2268BAF9B661}");
      public static readonly Sitecore.Data.ID Name = new Sitecore.Data.ID("{4EA9EE95-F945-49A5-A976-64501C5E5C26}");
      public static readonly Sitecore.Data.ID BufferOnPause = new Sitecore.Data.ID("{7D9D9267-3ABC-48B8-AEF1-BFF7CB4F9E1C}");
      public static readonly Sitecore.Data.ID Language = new Sitecore.Data.ID("{31F3830A-A8A0-498B-AFEC-3735CB00680D}");
      public static readonly Sitecore.Data.ID ProviderHomepageUrl = new Sitecore.Data.ID("{B81E6E66-D704-42E7-9AB7-702027613DC3}");
      public static readonly Sitecore.Data.ID IsDefault = new Sitecore.Data.ID("{D01736E1-4E83-4716-BEFA-C152804B4335}");
      public static readonly Sitecore.Data.ID AccentColor = new Sitecore.Data.ID("{08B61615-A21E-435D-AEFF-E840AAB8CEA3}");
      public static readonly Sitecore.Data.ID ShowShareButton = new Sitecore.Data.ID("{D7876823-54D4-439A-AF74-D719E82AE411}");
      public static readonly Sitecore.Data.ID ShowVolumeButton = new Sitecore.Data.ID("{66AA5894-D607-4436-8A74-57A0E7DBA1F1}");
      public static readonly Sitecore.Data.ID ShowInfoScreenHomepageLink = new Sitecore.Data.ID("{C8211276-087C-4354-A10C-98A059C7EB2C}");
      public static readonly Sitecore.Data.ID ShowAdCountdown = new Sitecore.Data.ID("{C3A85C9B-22E5-4EA4-8DA6-A68990AE0056}");
      public static readonly Sitecore.Data.ID ShowInfoScreenTitle = new Sitecore.Data.ID("{CA97A304-53FA-4FAD-A98D-F4EEF1B3CBCF}");
      public static readonly Sitecore.Data.ID ShowInfoButton = new Sitecore.Data.ID("{3D4B221F-A0E9-47C7-8595-D048EC253419}");
      public static readonly Sitecore.Data.ID ShowInfoScreenDescription = new Sitecore.Data.ID("{1C6EB5D3-3A42-4F01-9527-E7BCB7F1BA40}");
      public static readonly Sitecore.Data.ID ShowBitrateButton = new Sitecore.Data.ID("{D4D7D38E-BB2D-47F4-93FB-0E5CE1FE21C3}");
      public static readonly Sitecore.Data.ID ShowEmbedButton = new Sitecore.Data.ID("{38905847-6D1A-4D53-AA34-22DA7EC9F7CE}");
      public static readonly Sitecore.Data.ID ShowChannelButton = new Sitecore.Data.ID("{62A1C92C-959B-4F53-857F-3CF940C8AC05}");
      public static readonly Sitecore.Data.ID ShowEndScreenReplayButton = new Sitecore.Data.ID("{31645DFB-B225-4BB4-8BCA-4BBACBF5984A}");
      public static readonly Sitecore.Data.ID EnableErrorScreen = new Sitecore.Data.ID("{FE6A65D2-0EEF-42F5-A5D6-63F6890E2749}");
      public static readonly Sitecore.Data.ID FacebookSharing = new Sitecore.Data.ID("{BA0CF4C2-8996-4ACA-809C-C3C8F56023C9}");
      public static readonly Sitecore.Data.ID EmailSharing = new Sitecore.Data.ID("{1B066824-5F9A-4792-9E0F-14EC1D18B5F8}");
      public static readonly Sitecore.Data.ID TwitterSharing = new Sitecore.Data.ID("{E7681F6A-BF32-4B23-9F8D-A3EB9AD31BF9}");
      public static readonly Sitecore.Data.ID DiggSharing = new Sitecore.Data.ID("{4B308CDD-341C-4F72-9E9B-96323E282EF1}");
      public static readonly Sitecore.Data.ID UrlSharing = new Sitecore.Data.ID("{63F4945A-F6C2-42E2-9008-97F30449F29D}");
      public static readonly Sitecore.Data.ID AlwaysShow = new Sitecore.Data.ID("{06D61333-5DBA-4D03-838B-6ABCB43F29EF}");
      public static readonly Sitecore.Data.ID ScrubberImageUrl = new Sitecore.Data.ID("{A258C2A6-7640-4E1A-AE51-9A272F5529A0}");
      public static readonly Sitecore.Data.ID ImageUrl = new Sitecore.Data.ID("{29EBECBB-8164-49F5-98EA-7261CD552232}");
      public static readonly Sitecore.Data.ID ClickUrl = new Sitecore.Data.ID("{480A65B4-B8D8-4D87-B5D8-A4FC695F73D2}");
      public static readonly Sitecore.Data.ID Alpha = new Sitecore.Data.ID("{F4F52484-DE1D-4632-BDAF-9695F4136B31}");
    }

    public static class MediaContent
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{258771BF-DA1B-4901-BC37-E5FB1974DAC7}");
    }

    /// <summary>
    /// Field order inside a group has no effect on lookups, since each ID is reached by its field
    /// name. Reordering or inserting fields changes only the order in which they are built during
    /// initialization.
    /// </summary>
    public static class MediaElement
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{10A4C1B1-8627-40F2-BBFC-279551244CC8}");
      public static readonly Sitecore.Data.ID Preview = new Sitecore.Data.ID("{8ADC26F3-D3A0-4911-8B6A-B13F9B981700}");
      public static readonly Sitecore.Data.ID Embed = new Sitecore.Data.ID("{4C9FA990-B207-4E5A-976C-6D7803E1F980}");
      public static readonly Sitecore.Data.ID Name = new Sitecore.Data.ID("{429756F3-DDA2-4681-9533-A236C4690397}");
      public static readonly Sitecore.Data.ID Description = new Sitecore.Data.ID("{B57A37F0-30E9-4AAF-8E43-2ECC91B30F57}");
      public static readonly Sitecore.Data.ID Status = new Sitecore.Data.ID("{B4F37E73-EF72-487A-957A-58983B8A14C2}");
      public static readonly Sitecore.Data.ID Duration = new Sitecore.Data.ID("{2B1420AC-8721-428A-98C2-CA35857DC47A}");
      public static readonly Sitecore.Data.ID PreviewImageUrl = new Sitecore.Data.ID("{3CC14848-7052-46D2-9D9B-885AB06FAB19}");
      public static readonly Sitecore.Data.ID Player = new Sitecore.Data.ID("{8CFB64EC-7C0C-4C7B-AEED-08512612E0DD}");
      public static readonly Sitecore.Data.ID CreatedAt = new Sitecore.Data.ID("{CB6B6660-2360-4751-8C6D-5926815FBA64}");
      public static readonly Sitecore.Data.ID UpdatedAt = new Sitecore.Data.ID("{07B806E8-02B3-4942-870D-62E1BD8F1930}");
      public static readonly Sitecore.Data.ID CustomMetadata = new Sitecore.Data.ID("{3A1A689D-FA11-4173-9A82-E70F4B736B80}");
      public static readonly Sitecore.Data.ID LabelsList = new Sitecore.Data.ID("{13380BB6-C1BE-4B81-A0E8-32939A364250}");
    }

    /// <summary>
    /// Each nested class is its own type, so touching Templates.Channel.VideoList builds only
    /// Channel's two fields. Video's fields are built when Video is first accessed.
    /// </summary>
    public static class Channel
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{C65C1931-8EA9-413A-A613-5FF7F4E669EB}");
      public static readonly Sitecore.Data.ID VideoList = new Sitecore.Data.ID("{235E8F36-883D-407A-BC60-6F5FE03D6FA0}");
    }

    public static class Video
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{4C2B446E-43F9-4449-85A7-ABC84FD9A2F1}");
      public static readonly Sitecore.Data.ID OriginalFileName = new Sitecore.Data.ID("{2F3574FC-8D9D-42D3-84EE-44051CBF3D0D}");
      public static readonly Sitecore.Data.ID TriggerEvents = new Sitecore.Data.ID("{91F9D1A7-FB15-4065-B9BA-D52C1049B68C}");
      public static readonly Sitecore.Data.ID TriggerGoals = new Sitecore.Data.ID("{455F16C6-D7E6-428B-9BAE-A296DC9CD581}");
    }

    /// <summary>
    /// These fields hold IDs only, not the key or secret values themselves.
    /// </summary>
    public static class Account
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{C4F77C63-059A-41A0-862C-FA29B8DA262E}");
      public static readonly Sitecore.Data.ID ApiKey = new Sitecore.Data.ID("{E51678C9-5769-4E41-BF3F-230F6F575C93}");
      public static readonly Sitecore.Data.ID ApiSecret = new Sitecore.Data.ID("{C3DC93A2-9BBD-4670-BF30-07D19DD27E27}");
    }

    /// <summary>
    /// MaxNumberOfMetadataTyping and ItemsNumberPerPage are IDs as well, so no count or page size
    /// is stored in this class.
    /// </summary>
    public static class Settings
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{3C6A71CE-27A4-4AB8-8E2F-52B7D1138536}");
      public static readonly Sitecore.Data.ID MaxNumberOfMetadataTyping = new Sitecore.Data.ID("{2C65E3D2-DBD6-4B22-96A0-32F4E52F8B49}");
      public static readonly Sitecore.Data.ID ItemsNumberPerPage = new Sitecore.Data.ID("{0618095E-A9FE-477E-B563-988AE288AF09}");
    }

    /// <summary>
    /// SimpleEvent and SimpleGoal share one shape, a TemplateID plus one further ID.
    /// PlayedToPointInTime and PercentageOfVideoPlayed below follow the same pattern.
    /// </summary>
    public static class SimpleEvent
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{EFF7B058-B44E-40CD-BB76-C99F9C4979A2}");
      public static readonly Sitecore.Data.ID ItemOfEvent = new Sitecore.Data.ID("{553EE83B-4499-4C76-8DFD-E06C6791FED7}");
    }

    public static class SimpleGoal
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{3FBFA9CD-174E-4747-85E7-3854F39678A8}");
      public static readonly Sitecore.Data.ID ItemOfGoal = new Sitecore.Data.ID("{D539C7BF-A727-48E9-B4F4-A479D9B3C5AB}");
    }

    public static class PlayedToPointInTime
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{7A3947E1-25C1-4172-AD59-C924ABAB09ED}");
      public static readonly Sitecore.Data.ID PointInTime = new Sitecore.Data.ID("{AB003CE0-01A5-4412-9C07-789D4EE148B2}");
    }

    public static class PercentageOfVideoPlayed
    {
      public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{1B57B876-9D0F-47F6-BFA3-00E725FE0983}");
      public static readonly Sitecore.Data.ID PercentageOfVideo = new Sitecore.Data.ID("{9BD354D5-3114-4341-AE4D-A535399B1E1A}");
    }

    /// <summary>
    /// ItemBuckets holds no field of its own. Its Bucket class adds another nesting level, so the
    /// path is Templates.ItemBuckets.Bucket.TemplateID.
    /// </summary>
    public static class ItemBuckets
    {
      public static class Bucket
      {
        public static readonly Sitecore.Data.ID TemplateID = new Sitecore.Data.ID("{ADB6CA4F-03EF-4F47-B9AC-9CE2BA53FF97}");
      }
    }
  }
}
