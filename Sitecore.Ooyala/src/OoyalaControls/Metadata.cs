/*
 * Renders editable metadata fields for an account item and turns the entered values back into a
 * string. Assigning AccountItem calls MetadataRendering, which gets the metadata keys and their
 * known values from MediaContentManager. It builds a MetadataBody border with one label-and-input
 * row per key, replaces this control's children with it and refreshes it on the client. Reading
 * Value calls GetValue, which finds MetadataBody on the client page and turns each filled row back
 * into a key and value pair.
 */
namespace Sitecore.Ooyala.OoyalaControls
{
  using System;
  using System.Linq;
  using System.Text;

  using Sitecore;
  using Sitecore.Data.Items;
  using Sitecore.Diagnostics;
  using Sitecore.Ooyala.MediaContent;
  using Sitecore.Web.UI.HtmlControls;

  /// <summary>
  /// The metadata.
  /// </summary>
  public class Metadata : Control
  {
    #region Fields

    /// <summary>
    /// The account item.
    /// </summary>
    private Item accountItem;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets Account item.
    /// </summary>
    public Item AccountItem
    {
        get
        {
            return this.accountItem;
        }

        set
        {
            this.accountItem = value;
            // Setting the item rebuilds the rows right away; until then GetValue finds no
            // MetadataBody and returns an empty string.
            this.MetadataRendering();
      }
    }



    public override string Value
    {
      get
      {
        return this.GetValue();
      }
    }

    #endregion

    public string GetValue()
    {
      // Looks the body up by the fixed ID given in MetadataRendering, not through this control's
      // own children.
      var metadataBody = Context.ClientPage.FindSubControl("MetadataBody") as Border;

      if (metadataBody == null)
      {
        return string.Empty;
      }

      StringBuilder builder = new StringBuilder();

      foreach (object itemControl in metadataBody.Controls)
      {
        var item = itemControl as Border;
        if (item != null)
        {
          // Depends on the row order built in MetadataRendering, where the label is added first
          // and the input second.
          var controlLabel = item.Controls[0] as Label;
          var controlInput = item.Controls[1] as Edit;

          // Rows with an empty key or an empty entered value are skipped.
          if (controlLabel != null && controlInput != null &&
              !string.IsNullOrEmpty(controlLabel.Value) && !string.IsNullOrEmpty(controlInput.Value))
          {
            builder.Append("{")
                .Append(controlLabel.Value)
                .Append("},")
                .Append("{")
                .Append(controlInput.Value)
                .Append("}");
          }
        }
      }

      // Pairs are appended with no separator, so the replace puts a pipe between them: keys genre
      // and year with values drama and 2010 give "{genre},{drama}|{year},{2010}".
      return builder.ToString().Replace("}{", "}|{");
    }

    /// <summary>
    /// Updates the Border of metadata values.
    /// </summary>
    protected void MetadataRendering()
    {
      var metadataBody = new Border
      {
        ID = "MetadataBody",
        Class = "metadata-body"
      };

      this.GetControlAttributes();
      foreach (string keyAttribute in this.Attributes.Keys)
      {
        // Copies this control's attributes onto the new body, since the body replaces all of this
        // control's children.
        metadataBody.Attributes.Add(keyAttribute, this.Attributes[keyAttribute]);
      }

      var metadataValue = MediaContentManager.GetMetadata(this.AccountItem);

      foreach (var metadataRow in metadataValue)
      {

        var dataSource = new Border
        {
          ID = "autocompleteContent_" + metadataRow.Key,
          Class = "None"
        };

        foreach (var row in metadataRow.Value)
        {
          // Each known value is followed by a comma, so the values a and b give "a,b,".
          dataSource.InnerHtml += row + ',';
        }


        var metadataItem = new Border
        {
          ID = "MetadataItem_" + metadataRow.Key,
          Class = "metadata-item"
        };


        var metadataInput = new Edit
        {
          ID = "MetadataInput_" + metadataRow.Key,
          Class = "metadata-input"
        };

        var metadataLabel = new Label
        {
          ID = "MetadataLabel_" + metadataRow.Key,
          Value = metadataRow.Key,
          Header = metadataRow.Key,
          Class = "label"
        };


        metadataItem.Controls.Add(metadataLabel);
        metadataItem.Controls.Add(metadataInput);

        // The list of known values for a key is nested inside that key's input.
        metadataInput.Controls.Add(dataSource);

        metadataBody.Controls.Add(metadataItem);

      }

      // Clearing first leaves exactly one MetadataBody, so repeated assignments don't stack
      // bodies; Refresh then sends the rebuilt control to the client.
      this.Controls.Clear();
      this.Controls.Add(metadataBody);

      Context.ClientPage.ClientResponse.Refresh(this);
    }
  }
}
