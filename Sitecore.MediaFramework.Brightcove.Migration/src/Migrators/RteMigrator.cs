namespace Sitecore.MediaFramework.Brightcove.Migration.Migrators
{
  using System;
  using System.Collections.Generic;

  using Data.Fields;

  using HtmlAgilityPack;

  using Sitecore.MediaFramework.Diagnostics;
  using Sitecore.MediaFramework.Pipelines.MediaGenerateMarkup;

  /// <summary>
  /// Base for migrators that parse a rich text field as HTML and rewrite the matched nodes of the
  /// old player's markup.
  /// </summary>
  public abstract class RteMigrator : Migrator
  {
    /// <summary>
    /// The old player page of the Brightcove module, in embeds (src) and links (href).
    /// </summary>
    protected const string OldPlayerPage = "/sitecore modules/Web/Brightcove/Player/Default.aspx";

    /// <summary>
    /// The kind of markup that the matched nodes are rewritten to.
    /// </summary>
    protected abstract MarkupType MarkupType { get; }

    /// <summary>
    /// Used as the GenerateNodesList callback: adds matching nodes to the list.
    /// </summary>
    protected abstract bool GetObjectNodes(HtmlNode node, List<HtmlNode> nodes);

    /// <summary>
    /// Only rich text fields are parsed, and the field is written back only when a node was rewritten.
    /// </summary>
    public override void MigrateField(Field field)
    {
      if (!field.Type.Equals("rich text", StringComparison.OrdinalIgnoreCase))
      {
        return;
      }

      var document = new HtmlDocument();
      document.LoadHtml(field.Value);
      if (this.MigrateDocument(document))
      {
        field.Item.Editing.BeginEdit();
        field.SetValue(document.DocumentNode.InnerHtml, true);
        field.Item.Editing.EndEdit();
      }
    }

    /// <summary>
    /// Nodes are collected before any rewriting so the tree is not changed during the walk.
    /// </summary>
    protected virtual bool MigrateDocument(HtmlDocument fieldHtml)
    {
      var nodes = new List<HtmlNode>();
      this.GenerateNodesList(fieldHtml.DocumentNode, nodes, this.GetObjectNodes);

      foreach (var node in nodes)
      {
        this.MigrateNode(node, this.MarkupType, fieldHtml);
      }

      return nodes.Count > 0;
    }
  }
}
