using Sitecore.Ooyala.Manager.Helpers;

namespace Sitecore.Ooyala.Labels
{
    public partial class LabelProvider
    {
        /// <summary>
        /// The method is used to iterate through the label hierarchy (if there is one) and remove the assets (Ids) of a label from its previous parent labels.
        /// The mirror of AddAdditionalAssetsInAssetArrey; the manager layer's helper does the work.
        /// </summary>
        /// <param name="labels">The parameters that are sent to workerThread: the label and its previous parent.</param>
        public virtual void RemoveExtraAssetsInAssetArrey(object labels)
        {
            LabelsManagerHelper.RemoveExtraAssetsInAssetArrey(labels);
        }
    }
}
