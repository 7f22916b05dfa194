using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Common;
using Sitecore.Ooyala.MediaContent.UploadVideo;

namespace Sitecore.Ooyala.MediaContent.Upload
{
    /// <summary>
    /// VideoUpload Manager
    /// </summary>
    public class VideoUploadManager
    {
        /// <summary>
        /// Static constructor
        /// </summary>
        static VideoUploadManager()
        {
            // The provider is loaded from the "ooyalaProviders/videoUploadManager" configuration
            // on first use of this class.
            Initialize();
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>The provider.</value>
        public static VideoUploadProvider Provider { get; set; }

        /// <summary>
        /// The providers
        /// </summary>
        private static VideoUploadProviderCollection providers;

        /// <summary>
        /// Gets the providers
        /// </summary>
        public static VideoUploadProviderCollection Providers { get { return providers; } }

        /// <summary>
        /// Initializes VideoUpload.
        /// </summary>
        private static void Initialize()
        {
            // The helper reads the configured providers. The default one becomes Provider, and
            // every static member delegates to it.
            var helper = new ProviderHelper<VideoUploadProvider, VideoUploadProviderCollection>("ooyalaProviders/videoUploadManager");
            providers = helper.Providers;
            Provider = helper.Provider;
        }

        /// <summary>
        /// Gets the statusList of VideoUpload.
        /// </summary>
        public static UploadVideoStatusList UploadVideoStatuses { get { return Provider.UploadVideoStatuses; } }

        /// <summary>
        /// Runs the create video form.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isFrontend"></param>
        public static bool RunCreateVideoForm(Item item, bool isFrontend)
        {
            return Provider.RunCreateVideoForm(item, isFrontend);
        }

        /// <summary>
        /// Uploads the video.
        /// </summary>
        /// <param name="properties">State of the session.</param>
        public static Item UploadVideo(VideoProperties properties)
        {
            // This returns null, with properties.Embed set to empty, when the upload is cancelled
            // or fails.
            return Provider.UploadVideo(properties);
        }
    }
}
