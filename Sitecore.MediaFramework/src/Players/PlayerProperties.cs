namespace Sitecore.MediaFramework.Players
{
  using System.Collections.Generic;
  using System.Web;

  using Sitecore.Data;

  /// <summary>
  /// What a player shows (the media item, its template) and how (the player item, the size).
  /// </summary>
  public class PlayerProperties
  {
    public ID ItemId { get; set; }

    public ID Template { get; set; }

    public ID PlayerId { get; set; }

    public int Width { get; set; }

    public int Height { get; set; }

    /// <summary>
    /// The properties that are set, as URL parameters ("ItemId=...&amp;PlayerId=...&amp;Width=640&amp;Height=360"):
    /// the player's query string and the new rendering's parameters.
    /// </summary>
    public override string ToString()
    {
      var parameters = new List<string>();
      this.Add(parameters, "ItemId", this.ItemId);
      this.Add(parameters, "Template", this.Template);
      this.Add(parameters, "PlayerId", this.PlayerId);

      if (this.Width > 0)
      {
        parameters.Add("Width=" + this.Width);
      }

      if (this.Height > 0)
      {
        parameters.Add("Height=" + this.Height);
      }

      return string.Join("&", parameters);
    }

    private void Add(List<string> parameters, string name, ID value)
    {
      if (!ID.IsNullOrEmpty(value))
      {
        parameters.Add(name + "=" + HttpUtility.UrlEncode(value.ToString()));
      }
    }
  }
}
