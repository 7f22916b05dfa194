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
    }
}
