/*
 * Imports an account's Ooyala label hierarchy into Sitecore. Load() adds a Labels List item under
 * the account item, fetches the label tree through MediaManager and passes it to the recursive
 * overload. That overload creates one Ooyala Label item per label, fills it with
 * LabelsManagerHelper.EditLabelItem and then descends into the label's children. Progress and
 * outcome go through the inherited LoadStatus, which notifies subscribers on each assignment.
 * Exceptions are logged and returned as LoadContentStatus.Error rather than rethrown.
 */
using System;
using System.Collections.Generic;
using Sitecore.Data;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Enums;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Provider.Logic.MediaObjects;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Manager.AccountManagers.Labels
{
  public class LabelsLoader : LoadManager
  {
    #region Private Fields

    private MediaManager mediaManager;

    #endregion Private Fields

    #region Public Constructors

    /// <summary>
    /// LabelsLoader class constructor
    /// </summary>
    /// <param name="accountItem">Account Item</param>
    public LabelsLoader(Item accountItem)
    {
      AccountItem = accountItem;
      // The Account passed to MediaManager is read from AccountItem's Api Key and Api Secret once,
      // at construction.
      mediaManager = new MediaManager { Account = Account };
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Load labels from Ooyala
    /// </summary>
    /// <returns>true if loading has been succsessfull</returns>
    public override LoadContentStatus Load()
    {
      try{
        using (new SecurityModel.SecurityDisabler())
        {
          LoadStatus = "Loading of Ooyala labels from Ooyala server has been started";
          var currentDatabase = OoyalaManager.Instance.MasterDatabase;
          var templateItem = currentDatabase.GetTemplate("Ooyala/Labels List");
          // A new Labels List item is added on every call. If Add returns null, loading stops with
          // Error before any request to Ooyala is made.
          var parentItem = AccountItem.Add("Labels List", templateItem);
          if (parentItem == null){
            LoadStatus = string.Format("Loading of Ooyala labels from Ooyala is failed! An exception is: Creating of Labels list item failed! ");
            return LoadContentStatus.Error;
          }
          var labelsTree = mediaManager.GetAllLabels();
          var labelCount = labelsTree.Count;
          LoadStatus = labelCount == 0 ? "Ooyala Labels List is empty!" : string.Format("Generating of label definition items is in process...");
          // An empty tree returns Empty and leaves the just-added Labels List item in place with
          // no children.
          if (labelsTree.Count == 0) return LoadContentStatus.Empty;
          var labelTemplateItem = currentDatabase.GetTemplate("Ooyala/Ooyala Label");
          var loadResult = Load(parentItem, labelsTree, labelTemplateItem);
          // The recursive overload returns only Success or Error, so these two cases cover every
          // result it can give.
          switch (loadResult){
            case LoadContentStatus.Success:
              LoadStatus = "Loading labels from Ooyala server is complete!";
              break;
            case LoadContentStatus.Error:
              LoadStatus = "Loading labels from Ooyala server is complete with Errors....!";
              break;
          }
          return loadResult;
        }
      }
      catch (Exception ex){
        LoadStatus = string.Format("Load labels from Ooyala server is failed! An Exception is: " + ex.Message);
        Log.Info("LabelsLoader failed. An Exception is: " + ex.Message, this);
        return LoadContentStatus.Error;
      }
    }

    /// <summary>
    /// Load the given Label and it's children to Sitecore
    /// </summary>
    /// <param name="rootItem">Item where all labels should be uploaded to</param>
    /// <param name="labelsTree">Current Ooyala label as a parent</param>
    /// <param name="labelTemplate">Label definition template</param>
    /// <returns>true if loading was successfull</returns>
    public LoadContentStatus Load(Item rootItem, LabelsTree labelsTree, TemplateItem labelTemplate)
    {
      try{
        // Labels are built depth-first: each label's item is created and filled before its
        // children are added beneath it. For example, label A with child B gives item A under the
        // list, then item B under A.
        foreach (var label in labelsTree){
          // Each label name passes through ItemHelper.NameNormalization before it is used as the
          // Sitecore item name.
          var itemName = ItemHelper.NameNormalization(label.Name);
          var labelItem = rootItem.Add(itemName, labelTemplate);
          if (labelItem == null){
            LoadStatus = string.Format("Load labels from Ooyala server is failed! An Exception is: Creating of Label definition item {0} failed! ", itemName);
            return LoadContentStatus.Error;
          }
          LabelsManagerHelper.EditLabelItem(labelItem, label);
          if (label.Children.Count != 0){
            var result = Load(labelItem, label.Children, labelTemplate);
            // An Error from any child stops the whole load at once. Items created up to that point
            // stay in place, and nothing is rolled back.
            if (result == LoadContentStatus.Error){
              LoadStatus = string.Format("Load labels from Ooyala server is failed!");
              return LoadContentStatus.Error;
            }
          }
        }
        // Success is reached only after every label at this level, and all of its descendants, has
        // been created without error.
        return LoadContentStatus.Success;
      }
      catch (Exception ex){
        // The caught exception replaces LoadStatus with a short message; the exception text is
        // written only to the log.
        LoadStatus = string.Format("Error!");
        Log.Info("LoadAllLabels failed: " + ex.Message, this);
        return LoadContentStatus.Error;
      }
    }

    #endregion Public Methods
  }
}
