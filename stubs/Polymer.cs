// Stand-in for the Polymer ad SDK (PolyBaseApi, UPSDK; an ad service, not rebuilt): init answers
// through UPSDKInitFinishedCallback; interstitial and reward ads load once their load callbacks are
// set; banners and interstitials raise their show/close callbacks; showRewardAd raises open, given
// and close for its placement, or open, abandon and close after a test's AbandonNextRewardAd().
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polymer
{
	/// <summary>The SDK's event callbacks, set by the game.</summary>
	public static class UPSDK
	{
		public static Action<bool, string> UPSDKInitFinishedCallback;

		public static Action<string, string> UPInterstitialDidClickCallback;
		public static Action<string, string> UPInterstitialDidCloseCallback;
		public static Action<string, string> UPInterstitialDidShowCallback;
		public static Action<string, string> UPBannerDidShowCallback;
		public static Action<string, string> UPBannerDidClickCallback;
		public static Action<string, string> UPBannerDidRemoveCallback;
		public static Action<string, string> UPRewardDidOpenCallback;
		public static Action<string, string> UPRewardDidClickCallback;
		public static Action<string, string> UPRewardDidCloseCallback;
		public static Action<string, string> UPRewardDidGivenCallback;
		public static Action<string, string> UPRewardDidAbandonCallback;

		public static Action<string> UPExitAdDidShowCallback;
		public static Action<string> UPExitAdDidClickCallback;
		public static Action<string> UPExitAdDidClickMoreCallback;
		public static Action<string> UPExitAdOnExitCallback;
		public static Action<string> UPExitAdOnCancelCallback;

		internal static void Reset()
		{
			UPSDKInitFinishedCallback = null;
			UPInterstitialDidClickCallback = null;
			UPInterstitialDidCloseCallback = null;
			UPInterstitialDidShowCallback = null;
			UPBannerDidShowCallback = null;
			UPBannerDidClickCallback = null;
			UPBannerDidRemoveCallback = null;
			UPRewardDidOpenCallback = null;
			UPRewardDidClickCallback = null;
			UPRewardDidCloseCallback = null;
			UPRewardDidGivenCallback = null;
			UPRewardDidAbandonCallback = null;
			UPExitAdDidShowCallback = null;
			UPExitAdDidClickCallback = null;
			UPExitAdDidClickMoreCallback = null;
			UPExitAdOnExitCallback = null;
			UPExitAdOnCancelCallback = null;
		}
	}

	/// <summary>The SDK's calls.</summary>
	public static class PolyBaseApi
	{
		static bool initialised;
		static bool bannerShowing;
		static string bannerPlaceId;
		static readonly HashSet<string> interstitialsLoaded = new HashSet<string>();
		static bool rewardLoaded;
		static bool abandonNext;

		/// <summary>True while the bottom banner is shown.</summary>
		public static bool isBannerShowing { get { return bannerShowing; } }

		public static string initPolyAdSDK(int sdkType)
		{
			initialised = true;
			Debug.Log("[Polymer] initPolyAdSDK(" + sdkType + ")");
			UPSDK.UPSDKInitFinishedCallback?.Invoke(true, "init success");
			return "init ok";
		}

		public static void showBannerAdAtBottom(string placeId)
		{
			if (!initialised) {
				Debug.Log("[Polymer] showBannerAdAtBottom(" + placeId + "): not initialised");
				return;
			}
			bannerShowing = true;
			bannerPlaceId = placeId;
			Debug.Log("[Polymer] banner shown: " + placeId);
			UPSDK.UPBannerDidShowCallback?.Invoke(placeId, "banner shown");
		}

		public static void hideBannerAdAtBottom()
		{
			if (!bannerShowing) {
				Debug.Log("[Polymer] hideBannerAdAtBottom: no banner shown");
				return;
			}
			bannerShowing = false;
			Debug.Log("[Polymer] banner removed: " + bannerPlaceId);
			UPSDK.UPBannerDidRemoveCallback?.Invoke(bannerPlaceId, "banner removed");
		}

		/// <summary>
		/// Loading succeeds at once here and never calls fail, whereas a real ad is fetched over
		/// the network and its load can fail.
		/// </summary>
		public static void setIntersitialLoadCallback(string placeId, Action<string, string> success, Action<string, string> fail)
		{
			if (!initialised) {
				Debug.Log("[Polymer] setIntersitialLoadCallback(" + placeId + "): not initialised");
				return;
			}
			interstitialsLoaded.Add(placeId);
			Debug.Log("[Polymer] interstitial loaded: " + placeId);
			success?.Invoke(placeId, "interstitial loaded");
		}

		public static bool isInterstitialReady(string placeId)
		{
			return initialised && interstitialsLoaded.Contains(placeId);
		}

		/// <summary>
		/// This stub raises the show and close callbacks back to back within this call, while a
		/// real interstitial closes only when the player dismisses it.
		/// </summary>
		public static void showIntersitialAd(string placeId)
		{
			if (!isInterstitialReady(placeId)) {
				Debug.Log("[Polymer] showIntersitialAd(" + placeId + "): not loaded");
				return;
			}
			Debug.Log("[Polymer] interstitial shown and closed: " + placeId);
			UPSDK.UPInterstitialDidShowCallback?.Invoke(placeId, "interstitial shown");
			UPSDK.UPInterstitialDidCloseCallback?.Invoke(placeId, "interstitial closed");
		}

		public static void setRewardVideoLoadCallback(Action<string, string> success, Action<string, string> fail)
		{
			if (!initialised) {
				Debug.Log("[Polymer] setRewardVideoLoadCallback: not initialised");
				return;
			}
			rewardLoaded = true;
			Debug.Log("[Polymer] reward ad loaded");
			success?.Invoke("", "reward loaded");
		}

		public static bool isRewardReady()
		{
			return initialised && rewardLoaded;
		}

		/// <summary>
		/// Here the reward ad also opens, gives or is abandoned, and closes within this one call;
		/// in the SDK these callbacks arrive later, as the player watches or leaves the video.
		/// </summary>
		public static void showRewardAd(string placeId)
		{
			if (!isRewardReady()) {
				Debug.Log("[Polymer] showRewardAd(" + placeId + "): not loaded");
				return;
			}
			bool abandon = abandonNext;
			abandonNext = false;
			Debug.Log("[Polymer] reward ad " + (abandon ? "abandoned" : "watched") + ": " + placeId);
			UPSDK.UPRewardDidOpenCallback?.Invoke(placeId, "reward opened");
			if (abandon) {
				UPSDK.UPRewardDidAbandonCallback?.Invoke(placeId, "reward abandoned");
			} else {
				UPSDK.UPRewardDidGivenCallback?.Invoke(placeId, "success");
			}
			UPSDK.UPRewardDidCloseCallback?.Invoke(placeId, "reward closed");
		}

		/// <summary>Test hook: the next showRewardAd is abandoned (open, abandon, close).</summary>
		public static void AbandonNextRewardAd()
		{
			abandonNext = true;
		}

		internal static void Reset()
		{
			initialised = false;
			bannerShowing = false;
			bannerPlaceId = null;
			interstitialsLoaded.Clear();
			rewardLoaded = false;
			abandonNext = false;
			UPSDK.Reset();
		}
	}
}
