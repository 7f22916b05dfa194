using System;
using Sitecore.Data.Items;
using Sitecore.Diagnostics;
using Sitecore.Ooyala.Manager.Helpers;
using Sitecore.Ooyala.Provider.Managers;

namespace Sitecore.Ooyala.Manager.AccountManagers.Labels
{
  public class LabelsEditor : ContentEditor
  {
    #region Private Fields

    private MediaManager mediaManager;

    #endregion Private Fields
    #region Public Constructors

    /// <summary>
    /// Constructor for LabelsEditor class
    /// </summary>
    /// <param name="accountItem"></param>
    public LabelsEditor(Item accountItem)
    {
      AccountItem = accountItem;
      mediaManager = new MediaManager{Account = Account};
    }

    #endregion Public Constructors

    #region Public Methods

    /// <summary>
    /// Creates the label on the server, writes the result back into the item, then moves the item
    /// into the account's labels list and refreshes that tree node. Returns the new label ID, or an
    /// empty string on any failure.
    /// </summary>
    public override string Create(Item labelItem)
    {
      try
      {
        using (new SecurityModel.SecurityDisabler())
        {
          if (labelItem != null)
          {
            var parentItem = labelItem.Parent;
            // If the item sits under another label, the new label is created under that parent's
            // server ID; otherwise it is created at top level.
            Provider.Logic.MediaObjects.Label label = (parentItem != null && parentItem.Template.FullName == "Ooyala/Ooyala Label") ? mediaManager.CreateLabel(labelItem.Name, parentItem["ID"]) : mediaManager.CreateLabel(labelItem.Name);
            if (label != null)
            {
              LabelsManagerHelper.EditLabelItem(labelItem, label);
              // Items under a players list are not moved; the label ID is returned either way.
              if (labelItem.Parent.Template.FullName != "Ooyala/Players List")
              {
                LabelsManagerHelper.MoveLabelItemToLabelsList(AccountItem, labelItem);
                //Refresh labels tree node
                var command = string.Format("item:refreshchildren(id={0})", labelItem.Parent.ID);
                // The refresh targets the item's parent after the move, so the tree shows the new
                // position.
                Context.ClientPage.SendMessage(this, command);
              }

              return label.ID;
            }
          }
        }
        return string.Empty;
      }
      catch (Exception ex)
      {
        Log.Info("CreateMediaPlayer failed. An exception is: " + ex.Message, this);
        return string.Empty;
      }
    }

    /// <summary>
    /// Edit the label both in Sitecore and in Ooyala server
    /// </summary>
    /// <param name="labelItem">label item</param>
    /// <returns>true if changes have been done successfull</returns>
    public override bool Edit(Item labelItem)
    {
      try
      {
        // An item with no server ID is left unchanged but still reported as a success.
        var labelID = labelItem["ID"];
        if (!string.IsNullOrEmpty(labelID))
        {
          Provider.Logic.MediaObjects.Label label = mediaManager.ModifyLabel(labelID, labelItem["Name"]);
          LabelsManagerHelper.EditLabelItem(labelItem, label);
        }
        return true;
      }
      catch (Exception ex)
      {
        Log.Info("Edit media Player failed. An exception is: " + ex.Message, this);
        return false;
      }
    }

    /// <summary>
    /// Move label on the given label item both in Sitecore and in Ooyala server
    /// </summary>
    /// <param name="labelItem">label item to be edited</param>
    /// <param name="targetItem">target label</param>
    /// <returns>true if changes have been done successfull</returns>
    public bool MoveLabel(Item labelItem, Item targetItem)
    {
      try
      {
        var labelID = labelItem["ID"];
        var targetID = targetItem["ID"];
        string targetItemID = null;
        // A null target ID is passed when the target is not a label item or has no ID.
        if (targetItem.Template.FullName == "Ooyala/Ooyala Label")
        {
          targetItemID = string.IsNullOrEmpty(targetID)
            ? null
            : targetID;
        }
        if (!string.IsNullOrEmpty(labelID))
        {
          Provider.Logic.MediaObjects.Label label = mediaManager.MoveLabel(labelID, targetItemID);
          LabelsManagerHelper.EditLabelItem(labelItem, label);
        }
        // sync all assets labeled for the current label where target label will be the parent for the current one
        LabelsManagerHelper.SyncAssetOnLabelAssigningForMovingLabels(labelItem, labelItem.Parent, targetItem);
        return true;
      }
      catch (Exception ex)
      {
        Log.Info("Edit media Player failed. An exception is: " + ex.Message, this);
        return false;
      }
    }

    /// <summary>
    /// Delete the labell both from Sitecore and from Ooyala server
    /// </summary>
    /// <param name="labelItem">label item</param>
    /// <returns>true if changes have been done successfull</returns>
    public override bool Delete(Item labelItem)
    {
      try
      {
        // Only the server label is deleted here; the item itself is not touched, despite the
        // summary.
        mediaManager.DeleteLabel(labelItem["ID"]);
        return true;
      }
      catch (Exception ex)
      {
        Log.Info("Delete Label failed. An exception is: " + ex.Message, this);
        return false;
      }
    }

    #endregion Public Methods
  }
}
