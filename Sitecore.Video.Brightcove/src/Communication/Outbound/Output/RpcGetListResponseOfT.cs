/*
 * One page of a listing reply: the items plus page number, page size and total count.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Sitecore.Video.Brightcove.Communication.Outbound.Output
{
  public class RpcGetListResponse<T>
  {
    [JsonProperty(PropertyName = "items")]
    public List<T> Items;

    [JsonProperty(PropertyName = "page_number")]
    public int PageNumber { get; set; }

    [JsonProperty(PropertyName = "page_size")]
    public int PageSize { get; set; }

    [JsonProperty(PropertyName = "total_count")]
    public int TotalCount { get; set; }

    public RpcGetListResponse()
    {
      // Starting empty means a reply with no "items" key yields an empty list instead of null.
      Items = new List<T>();
    }
  }
}
