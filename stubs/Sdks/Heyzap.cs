// Stand-in for the Heyzap ad SDK: an ad service, not rebuilt. It has no ad to show: IsAvailable answers
// false and a fetch tells the display listener "fetch_failed".
using System;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options) { }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);
        private static AdDisplayListener listener;
        public static void SetDisplayListener(AdDisplayListener l) => listener = l;
        public static void Fetch() => listener?.Invoke("fetch_failed", "");
        public static bool IsAvailable() => false;
        public static void Show() => listener?.Invoke("failed", "");
    }

    public static class HZVideoAd
    {
        public static bool IsAvailable() => false;
    }
}
