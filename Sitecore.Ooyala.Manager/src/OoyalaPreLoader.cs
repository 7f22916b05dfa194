/*
 * Declares an internal class with no members in the Sitecore.Ooyala.Manager namespace.
 */
namespace Sitecore.Ooyala.Manager
{
    using Diagnostics;
    using Sitecore.Pipelines;
    using Sitecore.SecurityModel;
    
    internal class OoyalaPreLoader
    {
    }
}
