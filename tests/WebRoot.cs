using System;
using System.IO;
using Sitecore.Pipelines;

namespace Backend.Tests
{
    /// <summary>
    /// Points the host stand-in at a copy of the assembled web root (Website/, made by build.sh), so
    /// that the tests run through the shipped configuration and items without changing them, with the
    /// test content of tests/Data/DATABASE/ added; the initialize pipeline runs once, as the host runs
    /// it at start.
    /// </summary>
    public static class WebRoot
    {
        private static readonly Lazy<string> Copy = new Lazy<string>(() =>
        {
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(WebRoot).Assembly.Location));
            while (!Directory.Exists(Path.Combine(dir.FullName, "Website", "App_Config")))
                dir = dir.Parent;
            string copy = Path.Combine(Path.GetTempPath(), "backend-tests-" + Guid.NewGuid().ToString("N"));
            foreach (string folder in new[] { "App_Config", "App_Data", "sitecore modules" })
                CopyFolder(Path.Combine(dir.FullName, "Website", folder), Path.Combine(copy, folder));
            // Sitecore.Ooyala.Manager's GetMaxFileSize reads the web root's web.config.
            File.Copy(Path.Combine(dir.FullName, "Website", "web.config"), Path.Combine(copy, "web.config"));
            CopyFolder(Path.Combine(dir.FullName, "tests", "Data"), Path.Combine(copy, "App_Data", "items"));
            Environment.SetEnvironmentVariable("SITECORE_WEBROOT", copy);
            CorePipeline.Run("initialize", new PipelineArgs());
            return copy;
        });

        public static void Use()
        {
            string unused = Copy.Value;
        }

        internal static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
        }
    }
}
