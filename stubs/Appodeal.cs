// Stand-in for the Appodeal ads SDK: shows no ad, prints each call and reports a rewarded video as watched at once.
using System;
using System.Linq;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoFinished(double amount, string name);
    }
}

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;
        public const int REWARDED_VIDEO = 8;
        static readonly string[] names = { "INTERSTITIAL", "BANNER", "BANNER_BOTTOM", "REWARDED_VIDEO" };
        static IRewardedVideoAdListener rewardedVideoListener;

        public static void initialize(string appKey, int adTypes)
        {
            Console.WriteLine("Appodeal.initialize " + appKey + " " + Names(adTypes));
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            Console.WriteLine("Appodeal.setRewardedVideoCallbacks");
            rewardedVideoListener = listener;
        }

        public static void show(int adTypes)
        {
            Console.WriteLine("Appodeal.show " + Names(adTypes));
            if ((adTypes & REWARDED_VIDEO) != 0)
            {
                // The stub reports the video as finished at once, inside show and on the calling
                // thread. The real SDK calls back only after the video has been watched.
                rewardedVideoListener?.onRewardedVideoFinished(1, "reward");
            }
        }

        public static void hide(int adTypes)
        {
            Console.WriteLine("Appodeal.hide " + Names(adTypes));
        }

        static string Names(int adTypes)
        {
            return string.Join("|", names.Where((name, bit) => (adTypes & (1 << bit)) != 0));
        }
    }
}
