/*
 * Empty base type for parameter classes sent as POST bodies.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Input
{
  public abstract class BaseParametersForPost { }
}
