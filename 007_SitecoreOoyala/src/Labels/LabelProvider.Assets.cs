using System;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.SecurityModel;

namespace Sitecore.Ooyala.Labels
{
    public partial class LabelProvider
    {
        /// <summary>
        /// The method is used to iterate through the label hierarchy (if there is one) and remove the assets (Ids) of a label from its previous parent labels.
        /// The mirror of AddAdditionalAssetsInAssetArrey.
        /// </summary>
        /// <param name="labels">The parameters that are sent to workerThread: the label and its previous parent.</param>
        public virtual void RemoveExtraAssetsInAssetArrey(object labels)
        {
            try
            {
                using (new SecurityDisabler())
                {
                    var labelsArray = labels as Item[];
                    if (labelsArray == null || labelsArray.Length == 0)
                    {
                        return;
                    }

                    var currentLabelItem = labelsArray[0];
                    var previousLabelItem = labelsArray[1];

                    if (currentLabelItem == null || previousLabelItem == null)
                    {
                        return;
                    }

                    var currentLabelAssets = currentLabelItem[Templates.Label.AssetsList];

                    if (string.IsNullOrEmpty(currentLabelAssets))
                    {
                        return;
                    }

                    var previousParentAssets = previousLabelItem[Templates.Label.AssetsList].Replace("}|{", "}{");
                    foreach (var extraAsset in currentLabelAssets.Split(new[] { '|' }))
                    {
                        previousParentAssets = previousParentAssets.Replace(extraAsset, string.Empty);
                    }

                    previousParentAssets = previousParentAssets.Replace("}{", "}|{");
                    try
                    {
                        previousLabelItem.Editing.BeginEdit();
                        previousLabelItem[Templates.Label.AssetsList] = previousParentAssets;
                        previousLabelItem.Editing.EndEdit();
                    }
                    catch
                    {
                        previousLabelItem.Editing.CancelEdit();
                    }

                    // The walk goes on while the parent is a label.
                    if (previousLabelItem.Parent == null || previousLabelItem.Parent.TemplateID != Templates.Label.TemplateID)
                    {
                        return;
                    }

                    RemoveExtraAssetsInAssetArrey(new[] { currentLabelItem, previousLabelItem.Parent });
                }
            }
            catch (Exception ex)
            {
                Log.Info(ex.Message, new object());
            }
        }
    }
}
