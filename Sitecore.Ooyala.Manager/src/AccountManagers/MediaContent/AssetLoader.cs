namespace Sitecore.Ooyala.Manager.AccountManagers.MediaContent
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Sitecore.Data;
    using Sitecore.Data.Items;
    using Sitecore.Diagnostics;
    using Sitecore.Ooyala.Manager.Enums;
    using Sitecore.Ooyala.Manager.Helpers;
    using Sitecore.Ooyala.Provider.Logic.MediaObjects;
    using Sitecore.Ooyala.Provider.Managers;

    /// <summary>
    /// AssetLoader is using to load media content (including video or channel content) from Ooyala server
    /// and generation of video or channel definition items.
    /// </summary>
    public class AssetLoader : LoadManager
    {
        #region Fields

        /// <summary>
        /// The database.
        /// </summary>
        private Database database;

        /// <summary>
        /// The mediaManager.
        /// </summary>
        private readonly MediaManager mediaManager;

        /// <summary>
        /// The preset template.
        /// </summary>
        private TemplateItem template;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="accountItem">
        /// The account definition item.
        /// </param>
        public AssetLoader(Item accountItem)
        {
            // Account is read while the MediaManager is built, so AccountItem has to be set before
            // that.
            this.AccountItem = accountItem;
            this.mediaManager = new MediaManager { Account = this.Account };
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The method is using to load media content (including video or channel content) from Ooyala server.
        /// </summary>
        /// <returns>
        /// The <see cref="LoadContentStatus"/>.
        /// </returns>
        public override LoadContentStatus Load()
        {
            try
            {
                this.LoadStatus = "Loading of media content has been started.";

                // Load creates a new "Media Content" item under the account on every call; it does
                // not look for an existing one.
                this.database = OoyalaManager.Instance.MasterDatabase;
                var onTemplate = this.database.GetTemplate("Ooyala/Media Content");
                var rootItem = this.AccountItem.Add("Media Content", onTemplate);

                // A null root from Add is reported as Error before anything is fetched from the
                // service.
                return rootItem != null ? LoadAllMediaContent(rootItem) : LoadContentStatus.Error;
            }
            catch (Exception ex)
            {
                this.LoadStatus = "Loading of media content is failed. An Exception is: " + ex.Message;
                Log.Info("LoadAllContent failed. An Exception is: " + ex.Message, this);
                return LoadContentStatus.Error;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The method is using to load media content (including video or channel content) from Ooyala server.
        /// </summary>
        /// <param name="rootItem">
        /// The root item.
        /// </param>
        /// <returns>
        /// The <see cref="LoadContentStatus"/>.
        /// </returns>
        protected LoadContentStatus LoadAllMediaContent(Item rootItem)
        {
            try
            {
                this.LoadStatus = "Loading assets from Ooyala server is in process...";

                var mediaList = this.mediaManager.GetAllMedia();

                if (mediaList.Count == 0)
                {
                    this.LoadStatus = "Assets List is empty!";
                    return LoadContentStatus.Empty;
                }

                // Exact type checks are used, so subclasses of Video or Channel fall into neither
                // list and are not loaded.
                var videoList = mediaList.Where(item => item.GetType() == typeof(Video)).ToList();
                var channelList = mediaList.Where(item => item.GetType() == typeof(Channel)).ToList();

                // The non-short-circuit | is used so that the channels are still loaded when the
                // video load fails.
                if (this.LoadAssets(rootItem, videoList, ContentType.Video) == LoadContentStatus.Error
                    | this.LoadAssets(rootItem, channelList, ContentType.Channel) == LoadContentStatus.Error)
                {
                    return LoadContentStatus.Error;
                }

                return LoadContentStatus.Success;
            }
            catch (Exception ex)
            {
                Log.Info(string.Format("LoadAllMediaContent: Loading of media content failed : an exception is: {0}", ex.Message), this);
                return LoadContentStatus.Error;
            }
        }

        /// <summary>
        /// The method is using to generate Sitecore defimnition items for specific content (including video or channel content).
        /// </summary>
        /// <param name="rootItem">
        /// The root item.
        /// </param>
        /// <param name="list">
        /// The list.
        /// </param>
        /// <param name="type">
        /// The type.
        /// </param>
        /// <returns>
        /// The <see cref="LoadContentStatus"/>.
        /// </returns>
        protected LoadContentStatus LoadAssets(Item rootItem, List<MediaObject> list, ContentType type)
        {
            try
            {
                var count = 0;
                switch (type)
                {
                    case ContentType.Video:
                        count = list.Count;
                        this.LoadStatus = count == 0 ? "Video List is empty!" : string.Format("Generating of video definition items is process...");
                        break;
                    case ContentType.Channel:
                        count = list.Count;
                        this.LoadStatus = count == 0 ? "Channels List is empty!" : string.Format("Generating of channel definition items is process...");
                        break;
                }

                // An empty list returns Empty, and the caller treats that the same as Success.
                if (list.Count == 0)
                {
                    return LoadContentStatus.Empty;
                }

                // create selected Video in Sitecore      
                foreach (var m in list)
                {
                    // A media object with no template mapping stops the whole batch with Error,
                    // and items already created in it stay in place.
                    var templatePath = ItemHelper.InitTemplateName(m);
                    if (string.IsNullOrEmpty(templatePath))
                    {
                        return LoadContentStatus.Error;
                    }

                    // The template is cached between items and fetched again only when the path
                    // changes, because the bucketable flag is written to the template item on each
                    // fetch.
                    if (this.template == null || templatePath != this.template.FullName)
                    {
                        // try to get the template
                        this.template = this.database.GetTemplate(templatePath);

                        // get a template item to work with it
                        var templateItem = this.database.GetItem("/sitecore/templates/" + templatePath);
                        // Setting "bucketable" to 1 on the template makes the created items
                        // bucketable, so a large library does not end up as one flat child list.
                        templateItem.Editing.BeginEdit();

                        // ReSharper disable PossibleNullReferenceException
                        ((BaseItem)templateItem)["bucketable"] = 1.ToString();

                        // ReSharper restore PossibleNullReferenceException
                        templateItem.Editing.EndEdit();
                    }

                    // NameNormalization turns the service name into a valid item name; two assets
                    // with the same normalised name become two sibling items with the same name.
                    var contentItem = rootItem.Add(ItemHelper.NameNormalization(m.Name), this.template);   // ReSharper disable PossibleNullReferenceException
                    ContentManagerHelper.EditMediaItem(contentItem, m, false, this.mediaManager); // ReSharper restore PossibleNullReferenceException
                }

                switch (type)
                {
                    case ContentType.Video:
                        this.LoadStatus = string.Format("Generating of video definition items is Complete!");
                        break;
                    case ContentType.Channel:
                        this.LoadStatus = string.Format("Generating of channel definition items is Complete!");
                        break;
                }

                return LoadContentStatus.Success;
            }
            catch (Exception ex)
            {
                // This message names channel items even when the video list failed.
                this.LoadStatus = string.Format("Generating of channel definition items is failed : an exception is: {0}", ex.Message);
                Log.Info(string.Format("LoadAllMediaContent: Loading of media content failed : an exception is: {0}", ex.Message), this);
                return LoadContentStatus.Error;
            }
        }

        #endregion
    }

}
