/*
 * A holder for three settable collections: string keys, a text per key, and a list of values per
 * key.
 */
using System.Collections.Generic;

namespace Sitecore.Ooyala.Manager.Searching
{
  public class MetadataExpression
  {
    public List<string> Keys { get; set; }

    public Dictionary<string, string> Texts { get; set; }

    public Dictionary<string, List<string>> Vals { get; set; } 
 }
}
