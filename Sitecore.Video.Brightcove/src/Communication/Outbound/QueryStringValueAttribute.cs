/*
 * Marks a property for QueryStringSerializer and gives its query key.
 */
using System;

namespace Sitecore.Video.Brightcove.Communication.Outbound
{
  [AttributeUsage(AttributeTargets.Property)]
  public class QueryStringValueAttribute : Attribute
  {
    public string Name { get; set; }
  }
}
