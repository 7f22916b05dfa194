namespace Sitecore.Video.Brightcove.Search
{
  using Lucene.Net.Documents;
  using scSearchContrib.Crawler.Crawlers;
  using Sitecore.Data.Items;
  using Sitecore.Search;

  /// <summary>
  /// The base crawler may index a language other than the item's own; the field is replaced so each
  /// entry carries item.Language.
  /// </summary>
  public class DatabaseCrawler : AdvancedDatabaseCrawler
  {
    protected override void AddAllFields(Document document, Item item, bool versionSpecific)
    {
      base.AddAllFields(document, item, versionSpecific);

      // We want the actual item language at all times, so we remove the existing
      // field and add a new one.
      document.RemoveField(BuiltinFields.Language);
      document.Add(this.CreateTextField(BuiltinFields.Language, item.Language.ToString()));
    }
  }
}
