using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Ooyala.Provider.Logic.Synchronization;

namespace Sitecore.Ooyala.Pipelines.ContentManaging.ContentSynchronization
{
  /// <summary>
  /// Class to contain params for pipeline
  /// </summary>
  public class ContentSynchronizationArgs : ContentManagingArgs
  {
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="accountItemID"></param>
    /// <param name="apiKey"></param>
    /// <param name="apiSecret"></param>
    public ContentSynchronizationArgs(ID accountItemID, string apiKey, string apiSecret)
      : base(accountItemID, apiKey, apiSecret)
    {

    }

    #endregion
    
    #region Properties

    /// <summary>
    /// Set by the Get*RootItem steps and read by every later step.
    /// </summary>
    public Item RootItem { get; set; }

    /// <summary>
    /// Local items are filled in before operations are generated. Add steps append to this list so
    /// later operations can find new items.
    /// </summary>
    public List<Item> SitecoreContent { get; set; }

    /// <summary>
    /// Filled in by GenerateOperations and drained by the Execute step; it is empty when that step
    /// finishes.
    /// </summary>
    public OperationsQueue OperationQueue { get; set; }

    #endregion
  }
}
