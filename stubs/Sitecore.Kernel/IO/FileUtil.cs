// Stand-in for the host's file helpers: a path of the site (with / or \, "~/" or "/" first) under the web root.
using Sitecore.Configuration;

namespace Sitecore.IO
{
    public static class FileUtil
    {
        public static string MapPath(string path)
        {
            return ConfigReader.MapPath(path);
        }

        /// <summary>Joins two parts of a path with one '/'.</summary>
        public static string MakePath(string path1, string path2)
        {
            return path1.TrimEnd('/', '\\') + "/" + path2.TrimStart('/', '\\');
        }
    }
}
