// Stand-in for the host's security switch: while one is open on a thread, access checks are off there.
using System;

namespace Sitecore.SecurityModel
{
    public class SecurityDisabler : IDisposable
    {
        [ThreadStatic] private static int depth;

        public SecurityDisabler()
        {
            depth++;
        }

        public static bool IsActive
        {
            get { return depth > 0; }
        }

        public void Dispose()
        {
            depth--;
        }
    }
}
