// Stand-in for the host's settings (continued): those of analytics.
namespace Sitecore.Configuration
{
    public static partial class Settings
    {
        public static class Analytics
        {
            /// <summary>Whether visits are tracked (setting Analytics.Enabled, on unless "false").</summary>
            public static bool Enabled
            {
                get { return GetBoolSetting("Analytics.Enabled", true); }
            }
        }
    }
}
