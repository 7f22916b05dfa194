/*
 * Carries Searcher's metadata criteria: keys to look for, per-key substrings and per-key allowed
 * values; one matching entry suffices.
 */
using System.Collections.Generic;

namespace Sitecore.Ooyala.Searching
{
    public class MetadataExpression
    {
        public List<string> Keys { get; set; }
        public Dictionary<string, string> Texts { get; set; }
        public Dictionary<string, List<string>> Vals { get; set; }
    }
}
