// Stands in for the Seltalio HTTP client's settings.
using System;

namespace Seltalio.Common.HTTP
{
    public class WebClient
    {
        [Flags]
        public enum ClearCacheFlags
        {
            Expired = 1,
            Old = 2
        }

        /// <summary>
        /// Request timeout in seconds.
        /// </summary>
        public static int timeout { get; set; }

        /// <summary>
        /// The stand-in keeps no HTTP cache, so there is nothing to clear.
        /// </summary>
        public static void ClearCache(ClearCacheFlags flags, int maxAgeSeconds)
        {
        }
    }
}
