/*
 * Adds configured JavaScript URLs to the player rendering arguments, but only when the player's
 * database is allowed. AddJavascriptUrl and AddAllowedDatabase build the two lists without
 * duplicates. Process then appends every configured URL to args.JavascriptUrls, or logs why it
 * skipped them.
 */
namespace Sitecore.Video.Brightcove.Pipelines.RenderPlayer
{
  using System.Collections.Generic;
  using Sitecore.Diagnostics;

  public class AddJavascriptUrls
  {
    protected List<string> JavascriptUrls { get; set; }

    protected List<string> AllowedDatabases { get; set; }

    public virtual void Process(RenderPlayerArgs args)
    {
      Assert.ArgumentNotNull(args, "args");
      Assert.ArgumentNotNull(args.VideoPlayerOptions, "args.VideoPlayerOptions");

      // A disallowed database only logs at info level and returns, so rendering carries on without
      // these scripts.
      if (!this.IsAllowedSite(args))
      {
        string message = null;

        if (string.IsNullOrEmpty(args.VideoPlayerOptions.DatabaseName))
        {
          message = "Brightcove (Pipeline) - AddJavascriptUrls - Some js files are restricted to certain databases and no database has been specified.";
        }
        else
        {
          message = string.Format("(Pipeline) - AddJavascriptUrls - The database '{0}' is not supported, so some js files have been omitted.", args.VideoPlayerOptions.DatabaseName);
        }

        Diagnostics.Log.Info(message);
        return;
      }

      // URLs already in the list are kept, and the configured ones are appended after them.
      if (args.JavascriptUrls == null)
      {
        args.JavascriptUrls = new List<string>();
      }

      foreach (var url in this.JavascriptUrls)
      {
        args.JavascriptUrls.Add(url);
      }
    }

    /// <summary>
    /// No allow list, or an empty one, permits every database. Otherwise the name must match
    /// exactly, because List.Contains compares case-sensitively. For example, with allowed
    /// databases {"web"}, a player from "master" returns false.
    /// </summary>
    protected virtual bool IsAllowedSite(RenderPlayerArgs args)
    {
      if (this.AllowedDatabases == null || this.AllowedDatabases.Count == 0)
      {
        return (true);
      }

      return (this.AllowedDatabases.Contains(args.VideoPlayerOptions.DatabaseName));
    }

    public virtual void AddJavascriptUrl(string fileUrl)
    {
      var javaScriptFiles = this.JavascriptUrls;

      if (javaScriptFiles == null)
      {
        javaScriptFiles = new List<string>();
        this.JavascriptUrls = javaScriptFiles;
      }

      if (!javaScriptFiles.Contains(fileUrl))
      {
        javaScriptFiles.Add(fileUrl);
      }
    }

    public virtual void AddAllowedDatabase(string database)
    {
      var databases = this.AllowedDatabases;

      if (databases == null)
      {
        databases = new List<string>();
        this.AllowedDatabases = databases;
      }

      if (!databases.Contains(database))
      {
        databases.Add(database);
      }
    }
  }
}
