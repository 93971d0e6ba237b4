// Stand-in for the ad networks (banner, interstitial, rewarded video): no ad is served here; each
// call prints what the device would show. The rewarded video is ready and finishes at once,
// calling back; a test may set it not ready.
using System;

namespace Ads {
	public static class AdNetwork {
		public static bool videoReady = true;

		public static void Initialize() { Console.WriteLine("ads initialized"); }

		public static void RequestBanner() { Console.WriteLine("banner requested"); }

		public static void ShowBanner() { Console.WriteLine("banner shown"); }

		public static void ShowInterstitial() { Console.WriteLine("interstitial shown"); }

		public static void DestroyInterstitial() { Console.WriteLine("interstitial destroyed"); }

		public static bool IsVideoLoaded() { return videoReady; }

		public static void ShowVideo(Action finished) {
			Console.WriteLine("rewarded video shown");
			finished();
		}
	}
}
