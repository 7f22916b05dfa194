/*
 * Maps a ProcessStatus to the index of its status image.
 */
using Sitecore.Ooyala.Enum;

namespace Sitecore.Ooyala.Utils
{
    public class LoadUtil
    {
        /// <summary>
        /// Failed gives 0, InProcess 1, Finished 2 and Existing 3; any other value also gives 0,
        /// like Failed.
        /// </summary>
        public static int GetStatusCode(ProcessStatus status)
        {
            int imageIndex = 0;
            switch (status)
            {
                case ProcessStatus.Failed:
                    imageIndex = 0;
                    break;
                case ProcessStatus.Finished:
                    imageIndex = 2;
                    break;
                case ProcessStatus.InProcess:
                    imageIndex = 1;
                    break;
                case ProcessStatus.Existing:
                    imageIndex = 3;
                    break;
            }
            return imageIndex;
        }
    }
}
