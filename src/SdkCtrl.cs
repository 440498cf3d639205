using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using Facebook.Unity;
using System.Runtime.InteropServices;
using GameAnalyticsSDK;
using Polymer;
using System;

/// <summary>
/// Startup and ad controller. It lives across scenes and loads scene 1 once startup and the
/// server-time fetch finish, or on timeout.
/// </summary>
public class SdkCtrl : MonoBehaviour
{
	/// <summary>
	/// Placement names passed to PolyBaseApi. ShowAds and the close handlers compare against them
	/// by value.
	/// </summary>
	public static string ad_bar = "banner_under";
	public static string ad_int = "punk_cy";
	public static string ad_reward = "double";
	public static string ad_double = "revive";

	private static SdkCtrl sInstance;
	public static SdkCtrl Instance
	{
		get { return sInstance; }
	}

	bool inited;

	/// <summary>
	/// 0 means reset or unknown, 1 means the reward was granted, -1 means it was abandoned or
	/// failed.
	/// </summary>
	public static int isRewardAdGiven = 0;
	public static bool isRewardAdClosed = false;

	private float startTime;
	private float startWWWTime;
	/// <summary>
	/// Counts finished startup steps: one at the end of Start and one in SplitTime. Update loads
	/// the scene at 2.
	/// </summary>
	private int readySteps = 0;
	bool isSceneLoaded = false;
	public string timeURL = "http://203.0.113.10/time.cgi";

	static string placeId;

	[DllImport("__Internal")]
	internal static extern void showBUAds(string adType);

	[DllImport("__Internal")]
	internal static extern bool rewardAdsReady(string adType);

	void Awake()
	{
		sInstance = this;
	}

	void Start()
	{
		startTime = Time.time;
		readySteps = 0;
		isSceneLoaded = false;

		if (inited) return;

		// Handlers are wired before initPolyAdSDK so events raised during init reach them.
		UPSDK.UPSDKInitFinishedCallback = actionForSdkInitFinish;
		UPSDK.UPInterstitialDidClickCallback = actionForInterstitialDidClick;
		UPSDK.UPInterstitialDidCloseCallback = actionForInterstitialDidClose;
		UPSDK.UPInterstitialDidShowCallback = actionForInterstitialDidShow;
		UPSDK.UPBannerDidShowCallback = actionForSdkBannerDidShow;
		UPSDK.UPBannerDidClickCallback = actionForSdkBannerDidClick;
		UPSDK.UPBannerDidRemoveCallback = actionForSdkBannerRemove;
		UPSDK.UPRewardDidOpenCallback = actionForSdkRewardDidOpen;
		UPSDK.UPRewardDidClickCallback = actionForSdkRewardDidClick;
		UPSDK.UPRewardDidCloseCallback = actionForSdkRewardDidClose;
		UPSDK.UPRewardDidGivenCallback = actionForSdkRewardDidGiven;
		UPSDK.UPRewardDidAbandonCallback = actionForSdkRewardDidAbandon;
		UPSDK.UPExitAdDidShowCallback = actionForSdkExitAdDidShow;
		UPSDK.UPExitAdDidClickCallback = actionForSdkExitAdDidClick;
		UPSDK.UPExitAdDidClickMoreCallback = actionForSdkExitAdDidClickMore;
		UPSDK.UPExitAdOnExitCallback = actionForSdkExitAdOnExit;
		// Cancel goes to the same handler as exit.
		UPSDK.UPExitAdOnCancelCallback = actionForSdkExitAdOnExit;

		// With noAds 1 the ad SDK is never initialised. ShowAds and IsRewardAdsReady return before
		// touching it.
		if (DataCtrl.Instance.noAds == 0) {
			// Init With Specify SDK. 1 for LEADBOLT, 2 for BUADs, remove to use default as BUADS.
			String ret	= PolyBaseApi.initPolyAdSDK(2);
			showTextMessage("initPolyAdSDK ====> " + ret);
			// Show Banner Ad at bottom at first.
			PolyBaseApi.showBannerAdAtBottom(ad_bar);
			// Set callback for Interstitial Ad load finish.
			// You must call this first before request Interstitial Ad.
			PolyBaseApi.setIntersitialLoadCallback(ad_int, actionForIntsLoadSuccess, actionForIntsLoadFail);
			// Set callback for Video Ad load finish.
			// You must call this first before request Video Ad.
			PolyBaseApi.setRewardVideoLoadCallback(actionForRewardLoadSuccess, actionForRewardLoadFail);
		}

		GameAnalytics.Initialize();

		if (!FB.IsInitialized)
		{
			// Init is asynchronous. ActivateApp runs in InitCallback once it succeeds.
			FB.Init(this.InitCallback, this.OnHideUnity); 
		}
		else
		{
			FB.ActivateApp();
		}

		// Kept before GetTimeFromNet, which reads isGotTime.
		DataCtrl.Instance.InitData();

		GetTimeFromNet();

		// Keeps this object, and the ad callbacks bound to it, alive through LoadScene(1).
		DontDestroyOnLoad(this.gameObject);
		readySteps++;

		inited = true;
	}

	private void InitCallback() {
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			showTextMessage ("Failed to Initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// Freezes game time while paused. On resume it logs activation again, initialising the
	/// Facebook SDK first if needed.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
            
            if (FB.IsInitialized) {
			    FB.ActivateApp();
		    } else {
			    FB.Init( () => {
				    FB.ActivateApp ();
			        }
			    );
		    }
		}
	}

	#region FB CALLBACK
	public void LogCompletedTutorialEvent(string contentData, string contentId, bool success) {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["fb_description"] = contentData;
		parameters["fb_content_id"] = contentId;
		parameters["fb_success"] = success ? 1: 0;
		FB.LogAppEvent("fb_mobile_tutorial_completion", valueToSum: 1, parameters: parameters);
	}

	public void LogAchievedLevelEvent(string level) {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["fb_level"] = level;
		FB.LogAppEvent("fb_mobile_level_achieved", valueToSum: 1, parameters: parameters);
	}

	public void LogUnlockedAchievementEvent(string description) {
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["fb_description"] = description;
		FB.LogAppEvent("fb_mobile_achievement_unlocked", valueToSum: 1, parameters: parameters);
	}

	/// <summary>
	/// Logs only while iapType is PURCHASE. ProcessPurchase resets it right after callbackPurchase,
	/// so this must run inside that callback. Currency is always USD and platform always "android".
	/// </summary>
	public void LogPurchase(float amount) {
		if (DataCtrl.Instance.iapType != IAPType.PURCHASE)
			return;
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["platform"] = "android";
		FB.LogPurchase(amount, "USD", parameters);
	}
	#endregion FB CALLBACK

	/// <summary>
	/// Pauses game time while the Facebook SDK covers the game.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	void Update()
	{
		if (!isSceneLoaded) {
			// Loads when at least 1 s has passed since Start and both steps are done, or 5 s after
			// the fetch began. With no fetch started, startWWWTime stays 0, so the load happens
			// once Time.time passes 5 s.
			if ((Time.time - startTime > 1.0 && readySteps == 2) || (Time.time - startWWWTime > 5.0)) {
				readySteps = 0;
				// Set first so the scene loads only once.
				isSceneLoaded = true;
				SceneManager.LoadScene (1);
			}
		}
	}

	public void GetTimeFromNet() {
		if (!DataCtrl.Instance.isGotTime) {
			startWWWTime = Time.time;
			StartCoroutine (GetTime ());
		}
	}

	IEnumerator GetTime()
	{
		WWW www = new WWW(this.timeURL);
		while(!www.isDone){ yield return www; }
		SplitTime(www.error, www.text);
	}

	/// <summary>
	/// The response's first 10 characters are taken as the date, so shorter text cannot be parsed.
	/// Convert.ToDateTime parses with the current culture.
	/// </summary>
	void SplitTime(string error, string dateTime) {
		if (!string.IsNullOrEmpty (error) || dateTime == string.Empty || dateTime.Trim() == string.Empty) {
			DataCtrl.Instance.isGotTime = false;
		} else {
			DataCtrl.Instance.timeNow = dateTime;
			DataCtrl.Instance.WriteUserLocalStringData (DataObject.LOGINTIME, dateTime);
			string strDate = dateTime.Substring(0, 10);
			DataCtrl.Instance.dateNow = strDate + " 00:00:00";
			// A registerDate shorter than 2 characters counts as a first run. All three dates
			// become today, so diffDays is 0 and the streak is untouched.
			if (DataCtrl.Instance.registerDate.Length < 2) {
				DataCtrl.Instance.registerDate = DataCtrl.Instance.dateNow;
				DataCtrl.Instance.WriteUserLocalStringData (DataObject.REGISTERDATE, DataCtrl.Instance.registerDate);
				DataCtrl.Instance.lastSignInTime = DataCtrl.Instance.dateNow;
				DataCtrl.Instance.WriteUserLocalStringData (DataObject.LASTSIGNINTIME, DataCtrl.Instance.lastSignInTime);
				DataCtrl.Instance.lastLoginTime = DataCtrl.Instance.dateNow;
				DataCtrl.Instance.WriteUserLocalStringData (DataObject.LASTLOGINTIME, DataCtrl.Instance.lastLoginTime);
			}
			// Both values are midnights. Two days since the last login gives 2 and resets the
			// streak to 1, and so does a negative gap.
			TimeSpan todayDiff = Convert.ToDateTime (DataCtrl.Instance.dateNow) - Convert.ToDateTime (DataCtrl.Instance.lastLoginTime);
			int diffDays = todayDiff.Days;
			if (diffDays == 0) {
				// stay the same
			} else if (diffDays == 1) {
				DataCtrl.Instance.continuousLoginDays += 1;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.CONTINUOUSLOGINDAYS, DataCtrl.Instance.continuousLoginDays);
				DataCtrl.Instance.lastLoginTime = DataCtrl.Instance.dateNow;
				DataCtrl.Instance.WriteUserLocalStringData (DataObject.LASTLOGINTIME, DataCtrl.Instance.lastLoginTime);
			} else {
				DataCtrl.Instance.continuousLoginDays = 1;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.CONTINUOUSLOGINDAYS, DataCtrl.Instance.continuousLoginDays);
				DataCtrl.Instance.lastLoginTime = DataCtrl.Instance.dateNow;
				DataCtrl.Instance.WriteUserLocalStringData (DataObject.LASTLOGINTIME, DataCtrl.Instance.lastLoginTime);
			}
			DataCtrl.Instance.isGotTime = true;
		}
		// Counted on failure too, so a failed fetch does not block the first load condition in
		// Update.
		readySteps++;
	}

	void showTextMessage(string msg){
		Debug.Log (msg);
	}

	// hide banner ad
	public void HideBanner() {
		PolyBaseApi.hideBannerAdAtBottom();
	}

	///<summary>
	/// Type string adType can be passed "banner_under", "banner_fixed", "punk_cy" or "double", while "banner_under", "banner_fixed" are for bannerads,
	/// "punk_cy" for systemInterstitial Ad , "double" for and for RewardVideo Ad.
	///</summary>
	public void ShowAds(string adsId) {
		// Stored so RewardVideoDidClose knows which counter to bump.
		placeId = adsId;
		// Without ads, the reward is granted and the counter bumped at once. Banner and
		// interstitial requests do nothing.
		if (DataCtrl.Instance.noAds == 1) {
			isRewardAdClosed = true;
			isRewardAdGiven = 1;
			if (adsId == ad_reward) {
				DataCtrl.Instance.videoAdsAmount++;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.VIDEOADSAMOUNT, DataCtrl.Instance.videoAdsAmount);
			} else if(adsId == ad_double) {
				DataCtrl.Instance.doubleAdsAmount++;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.DOUBLEADSAMOUNT, DataCtrl.Instance.doubleAdsAmount);
			}
			return;
		}
		if (adsId == ad_bar) {
			PolyBaseApi.showBannerAdAtBottom(ad_bar);
		} else if (adsId == ad_int) {
			// Nothing is shown, and nothing is retried, when the interstitial is not loaded.
			if (PolyBaseApi.isInterstitialReady(ad_int)) {
				PolyBaseApi.showIntersitialAd(ad_int);
			}
		} else if(placeId == ad_reward) {
			if (PolyBaseApi.isRewardReady()) {
				PolyBaseApi.showRewardAd (ad_reward);
			}
		} else if(placeId == ad_double) {
			if (PolyBaseApi.isRewardReady()) {
				PolyBaseApi.showRewardAd (ad_double);
			}
		}
	}

	// check status for Reward Ad
	public bool IsRewardAdsReady(string adsId) {
		// Matches ShowAds, which grants the reward immediately without ads.
		if (DataCtrl.Instance.noAds == 1) {
			return true;
		}
		return PolyBaseApi.isRewardReady ();
	}

	public void ResetRewardState() {
		isRewardAdClosed = false;
		isRewardAdGiven = 0;
	}
	#region CALLBACK METHODS
	/// <summary>
	/// Callback when for reward ad call from native code.
	/// </summary>
	/// <param name="msg">success or failed.</param>
	public void RewardDidGiven(string msg){
		// Any message other than "success" counts as a failed reward.
		if (msg == "success") {
			isRewardAdGiven = 1;
		} else {
			isRewardAdGiven = -1;
		}
		Debug.Log("===> RewardDidGiven Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when reward ad player close the ad.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void RewardVideoDidClose(string msg){
		isRewardAdClosed = true;
		// Counts only if the grant arrived before the close.
		if (isRewardAdGiven == 1) {
			if (placeId == ad_reward) {
				DataCtrl.Instance.videoAdsAmount++;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.VIDEOADSAMOUNT, DataCtrl.Instance.videoAdsAmount);
			} else if(placeId == ad_double) {
				DataCtrl.Instance.doubleAdsAmount++;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.DOUBLEADSAMOUNT, DataCtrl.Instance.doubleAdsAmount);
			}
		}
		Debug.Log("===> RewardVideoDidClose Callback at: " + placeId);
	}


	#endregion

	#region WRAPPER METHOD
	/// <summary>
	/// Callback when ExitAd DidShow from BUADs SDK.
	/// </summary>
	private void actionForSdkExitAdDidShow(string msg){
		Debug.Log("===> actionForSdkExitAdDidShow Callback");
	}

	/// <summary>
	/// Callback when ExitAd DidClick from BUADs SDK.
	/// </summary>
	private void actionForSdkExitAdDidClick(string msg){
		Debug.Log("===> actionForSdkExitAdDidClick Callback");
	}

	/// <summary>
	/// Callback when ExitAd DidClick More pic from BUADs SDK.
	/// </summary>
	private void actionForSdkExitAdDidClickMore(string msg){
		Debug.Log("===> actionForSdkExitAdDidClickMore Callback");
	}

	/// <summary>
	/// Callback when ExitAd OnExit from BUADs SDK.
	/// </summary>
	private void actionForSdkExitAdOnExit(string msg){
		Debug.Log("===> actionForSdkExitAdOnExit Callback");
	}

	/// <summary>
	/// Callback when ExitAd OnCancel from BUADs SDK.
	/// </summary>
	private void actionForSdkExitAdDidOnCancel(string msg){
		Debug.Log("===> actionForSdkExitAdDidOnCancel Callback");
	}

	/// <summary>
	/// Callback when Reward opened from BUADs SDK.
	/// </summary>
	private void actionForSdkRewardDidOpen(string placeId, string msg){
		// Clears the previous ad's result so it cannot be counted again on this close.
		ResetRewardState ();

		Debug.Log("===> actionForSdkRewardDidOpen Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Reward clicked from BUADs SDK.
	/// </summary>
	private void actionForSdkRewardDidClick(string placeId, string msg){
		Debug.Log("===> actionForSdkRewardDidClick Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Reward closed from BUADs SDK.
	/// </summary>
	private void actionForSdkRewardDidClose(string placeId, string msg){
		// The placeId parameter hides the static field, so counting relies on the SDK's id
		// matching ad_reward or ad_double.
		isRewardAdClosed = true;
		if (isRewardAdGiven == 1) {
			if (placeId == ad_reward) {
				DataCtrl.Instance.videoAdsAmount++;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.VIDEOADSAMOUNT, DataCtrl.Instance.videoAdsAmount);
			} else if(placeId == ad_double) {
				DataCtrl.Instance.doubleAdsAmount++;
				DataCtrl.Instance.WriteUserLocalIntData (DataObject.DOUBLEADSAMOUNT, DataCtrl.Instance.doubleAdsAmount);
			}
		}
		Debug.Log("===> actionForSdkRewardDidClose Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Reward gave reward from BUADs SDK.
	/// </summary>
	private void actionForSdkRewardDidGiven(string placeId, string msg){
		isRewardAdGiven = 1;
		Debug.Log("===> actionForSdkRewardDidGiven Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Reward abandoned from BUADs SDK.
	/// </summary>
	private void actionForSdkRewardDidAbandon(string placeId, string msg){
		isRewardAdGiven = -1;
		Debug.Log("===> actionForSdkRewardDidAbandon Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Banner removed from BUADs SDK.
	/// </summary>
	private void actionForSdkBannerRemove(string placeId, string msg){
		Debug.Log ("===> actionForSdkBannerRemove Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Banner clicked from BUADs SDK.
	/// </summary>
	private void actionForSdkBannerDidClick(string placeId, string msg){
		Debug.Log("===> actionForSdkBannerDidClick Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Banner showed from BUADs SDK.
	/// </summary>
	private void actionForSdkBannerDidShow(string placeId, string msg){
		Debug.Log("===> actionForSdkBannerDidShow Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when sdk inited from BUADs SDK.
	/// </summary>
	private void actionForSdkInitFinish(bool result, string msg){
		Debug.Log ("===> actionForSdkInitFinish Callback r: " + result + ", msg: " + msg);
	}

	/// <summary>
	/// Callback when interstitial Displayed from BUADs SDK.
	/// </summary>
	/// <param name="placeId">place id.</param>
	private void actionForInterstitialDidShow(string placeId, string msg){
		Debug.Log ("===> actionForInterstitialDidShow Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Interstitial Clicked from BUADs SDK.
	/// </summary>
	private void actionForInterstitialDidClick(string placeId, string msg){
		Debug.Log ("===> actionForInterstitialDidClick Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when Interstitial Closed from BUADs SDK.
	/// </summary>
	private void actionForInterstitialDidClose(string placeId, string msg){
		Debug.Log ("===> actionForInterstitialDidClose Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when interstitial loading failed, from BUADs SDK.
	/// </summary>
	private void actionForIntsLoadFail(string placeId, string msg){
		Debug.Log ("===> actionForIntsLoadFail Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when interstitial loading success, from BUADs SDK.
	/// </summary>
	private void actionForIntsLoadSuccess(string placeId, string msg){
		Debug.Log ("===> actionForIntsLoadSuccess Callback at: " + placeId);
	}

	/// <summary>
	/// Callback when reward ad loading failed, from BUADs SDK.
	/// </summary>
	private void actionForRewardLoadFail(string placeId, string msg){
		Debug.Log ("===> actionForRewardLoadFail Callback at: " + placeId + ", fail reason: " + msg);
	}

	/// <summary>
	/// Callback when reward ad loading success, from BUADs SDK.
	/// </summary>
	private void actionForRewardLoadSuccess(string placeId, string msg){
		Debug.Log ("===> actionForRewardLoadSuccess Callback at: " + placeId);
	}

	#endregion
}
