/*
 * Splits a raw list on pipes, spaces and commas after lowercasing it. ParseIds keeps only tokens
 * that parse as IDs, and ParseString returns all the tokens.
 */
using System.Collections.Generic;
using System.Linq;
using Sitecore.Data;

namespace Sitecore.SharedSource.ContentSilo.Utilities
{
  public static class Parser
  {
    public static IEnumerable<ID> ParseIds(string rawIdList)
    {
      var idsRaw = rawIdList.ToLower().Split(new[] { '|', ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);

      // Example: "a|, b" splits to "a" and "b"; neither is an ID, so ParseIds yields nothing.
      return MainUtil.RemoveEmptyStrings(idsRaw).Where(id => ID.IsID(id)).Select(id => ID.Parse(id));
    }

    public static IEnumerable<string> ParseString(string rawIdList)
    {
      var idsRaw = rawIdList.ToLower().Split(new[] { '|', ' ', ',' }, System.StringSplitOptions.RemoveEmptyEntries);

      return MainUtil.RemoveEmptyStrings(idsRaw);
    }

  }
}
