// Stands in for the AdColony SDK's Ads: a rewarded video is available whenever there is a network, and
// showing one grants its reward on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public class Ads
    {
        private const string ZONE_ID = "rewarded";

        /// <summary>
        /// The frame number at each show whose reward is still to come.
        /// </summary>
        private static readonly List<int> shownAt = new List<int>();

        /// <summary>
        /// (zoneId, success, name, amount)
        /// </summary>
        public static event Action<string, bool, string, int> OnRewardGranted;

        static Ads()
        {
            PlayerLoop.Frame += GrantRewards;
        }

        public static bool IsRewardedVideoAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void ShowRewardedVideo()
        {
            shownAt.Add(Time.frameCount);
        }

        private static void GrantRewards()
        {
            while (shownAt.Count > 0 && shownAt[0] < Time.frameCount)
            {
                shownAt.RemoveAt(0);
                if (OnRewardGranted != null)
                {
                    OnRewardGranted(ZONE_ID, true, "reward", 1);
                }
            }
        }
    }
}
