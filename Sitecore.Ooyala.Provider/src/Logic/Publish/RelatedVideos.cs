/*
 * Holds the related-videos settings for publishing: where the videos come from (shared labels or a
 * specified label list), how a click opens one, and free-text order and sort values. It has no
 * logic of its own.
 */
namespace Sitecore.Ooyala.Provider.Logic.Publish
{
    public class RelatedVideos
    {
        public enum OpeningType
        {
            same_player, same_page, new_page
        }

        public enum SelectingType
        {
            shared_labels, specified_label
        }
        #region Properties
        public SelectingType Source { get; set; }
        public OpeningType ClickBehavior { get; set; }
        public string Order { get; set; }
        public string Sort { get; set; }
        public string[] Labels { get; set; }
        #endregion
    }
}
