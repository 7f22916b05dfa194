/*
 * Static facade for label operations. Each public method forwards its arguments to the
 * LabelProvider chosen from configuration and returns that provider's result unchanged. The static
 * constructor runs Initialize once, before the first member access, so Provider and Providers are
 * set before any call is forwarded.
 */
using Sitecore.Configuration;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using System.Collections.Generic;

namespace Sitecore.Ooyala.Labels
{
  public class LabelManager
  {
    private static LabelProviderCollection providers;

    static LabelManager()
    {
      Initialize();
    }

    /// <summary>
    /// The setter is public, so code can replace the provider at run time. Every later forwarded
    /// call then goes to the new instance, while Providers keeps the configured collection.
    /// </summary>
    public static LabelProvider Provider { get; set; }

    public static LabelProviderCollection Providers
    {
      get
      {
        return providers;
      }
    }

    private static void Initialize()
    {
      // ProviderHelper reads the providers under the ooyalaProviders/labelManager configuration
      // path. Providers receives the whole collection, and Provider receives helper.Provider, the
      // one instance every forwarding method calls.
      var helper = new ProviderHelper<LabelProvider, LabelProviderCollection>("ooyalaProviders/labelManager");
      providers = helper.Providers;
      Provider = helper.Provider;
    }

    public static void MoveLabelItemToLabelsList(Item accountItem, Item labelItem)
    {
      Provider.MoveLabelItemToLabelsList(accountItem, labelItem);
    }

    public static void EditLabelItem(Item labelItem, Label label)
    {
      Provider.EditLabelItem(labelItem, label);
    }

    public static List<Item> LabelsList(Item rootItem)
    {
      return Provider.LabelsList(rootItem);
    }

    public static List<string> ConvertIDsStringToEmbedCodesList(Item item)
    {
      return Provider.ConvertIDsStringToEmbedCodesList(item);
    }

    public static void SyncAssetOnLabelAssigningForMovingLabels(Item currentLabel, Item previousParent,
      Item targetParent)
    {
      Provider.SyncAssetOnLabelAssigningForMovingLabels(currentLabel, previousParent, targetParent);
    }

    public static void RemoveLabelIdFromLabelListForAllAssets(Item labelItem)
    {
      Provider.RemoveLabelIdFromLabelListForAllAssets(labelItem);
    }

    public static void RemoveAssetIdFromAssetListForAllLabels(Item assetItem)
    {
      Provider.RemoveAssetIdFromAssetListForAllLabels(assetItem);
    }

    public static void RemoveExtraAssetsInAssetArrey(object labels)
    {
      Provider.RemoveExtraAssetsInAssetArrey(labels);
    }

    public static string Create(Item labelItem)
    {
      return Provider.Create(labelItem);
    }

    public static bool Edit(Item labelItem)
    {
      return Provider.Edit(labelItem);
    }

    public static bool MoveLabel(Item labelItem, Item targetItem)
    {
      return Provider.MoveLabel(labelItem, targetItem);
    }

    public static bool Delete(Item labelItem)
    {
      return Provider.Delete(labelItem);
    }
  }
}
