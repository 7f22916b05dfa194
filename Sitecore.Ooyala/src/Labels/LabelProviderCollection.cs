/*
 * Typed provider collection holding LabelProvider instances, with no added members.
 */
using Sitecore.Ooyala.Common.Providers;

namespace Sitecore.Ooyala.Labels
{
    public class LabelProviderCollection : ProviderCollection<LabelProvider>
    {
    }
}
