// Stand-in for the host's rules engine: what a rule runs on (its item), and an action that a rule
// applies; a rule action item names its class in its Type field (see the console host's rule verb).
using Sitecore.Data.Items;

namespace Sitecore.Rules
{
    public class RuleContext
    {
        public Item Item { get; set; }
    }
}

namespace Sitecore.Rules.Actions
{
    public abstract class RuleAction<T> where T : RuleContext
    {
        public abstract void Apply(T ruleContext);
    }
}
