using System;
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

using UnityEngine.SocialPlatforms;
using GameAnalyticsSDK;

public class DMOGameManager
{
	private static DMOGameManager sInstance = null;
	bool mAuthenticating = false;
	string mAuthProgressMessage = "Signing in and loading your progress...";

	int mHighestPostedScore;
	int mHighestPostedEndlessScore;

	UnityEngine.Texture2D mScreenImage;

	String userInfo = null;

	private DMOGameManager ()
	{
		mHighestPostedScore = DataCtrl.Instance.bestScore;
		mHighestPostedEndlessScore = DataCtrl.Instance.bestScoreEndless;
	}

	public static DMOGameManager Instance
	{
		get {
			if (sInstance == null) {
				sInstance = new DMOGameManager ();
			}
			return sInstance;
		}
	}

	public void CaptureScreenshot() {
		mScreenImage = new UnityEngine.Texture2D(Screen.width, Screen.height);
		mScreenImage.ReadPixels(new UnityEngine.Rect(0, 0, Screen.width, Screen.height), 0, 0);
		mScreenImage.Apply ();
		Debug.Log ("Captured screen: " + mScreenImage);
	}

	public void Authenticate ()
	{
		if (Authenticated || mAuthenticating) {
			Debug.LogWarning ("Ignoring repeated call to Authenticate().");
			return;
		}

		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		mAuthenticating = true;
		#if UNITY_ANDROID
		Social.localUser.Authenticate((bool success) => {
			mAuthenticating = false;
			if (success) {
				Debug.Log ("Login successful!");

				PostToLeaderboard(DataCtrl.Instance.bestScore);
				PostEndlessToLeaderboard(DataCtrl.Instance.bestScoreEndless);
				PostLevelToLeaderboard(DataCtrl.Instance.currentStage + 1);
			} else {
				Debug.LogWarning ("Failed to sign in with Google Play Games.");
			}
		});
		#else
		Social.localUser.Authenticate(AccessGameCenterCallback);
		#endif
	}

	void AccessGameCenterCallback(bool success)
	{
		mAuthenticating = false;

		Debug.Log("*** AccessGameCenterCallback: success = " + success);

		if (success)
		{
			userInfo = "Username: " + Social.localUser.userName +
				"\nUser ID: " + Social.localUser.id +
				"\nIsUnderage: " + Social.localUser.underage;
			Debug.Log(userInfo);

			PostToLeaderboard(DataCtrl.Instance.bestScore);
			PostLevelToLeaderboard(DataCtrl.Instance.currentStage + 1);
		}
		else
		{
			Debug.LogWarning ("Failed to sign in with Game Center.");
		}
	}

	public bool Authenticating { get { return mAuthenticating; } }

	public bool Authenticated {
		get {
				return (Social.Active.localUser.authenticated);
		}
	}

	public void SignOut ()
	{
		((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut ();
	}

	public string AuthProgressMessage {
		get { return mAuthProgressMessage; }
	}

	public void ShowLeaderboardUI ()
	{
		if (Authenticated) {
			Social.ShowLeaderboardUI();
		} else if (!Authenticating) {
			Authenticate ();
		}
	}

	public void ShowAchievementsUI ()
	{
		if (Authenticated) {
			Social.ShowAchievementsUI();
		} else if (!Authenticating) {
			Authenticate ();
		}
	}

	public void PostToLeaderboard (int score)
	{
		if (Authenticated && score >= mHighestPostedScore) {
			//authentication is verified!

			string idName = "YOUR_LEADERBOARD_ID_SCORE";
			Social.ReportScore(score, idName, (bool success) => {
				// handle success or failure
				Debug.Log("*** HandleScoreReported: success = " + success);
			});

			mHighestPostedScore = score;
		} else {
			Debug.LogWarning("Not reporting score, auth = " + Authenticated + " " + score + " < " + mHighestPostedScore);
		}
	}

	public void PostEndlessToLeaderboard (int score)
	{
		if (Authenticated && score >= mHighestPostedEndlessScore) {

			string idName = "YOUR_LEADERBOARD_ID_ENDLESS";

			Social.ReportScore(score, idName, (bool success) => {
				// handle success or failure
				Debug.Log("*** HandleScoreReported: success = " + success);
			});

			mHighestPostedEndlessScore = score;
		} else {
			Debug.LogWarning("Not reporting score, auth = " + Authenticated + " " + score + " < " + mHighestPostedEndlessScore);
		}
	}

	public void PostLevelToLeaderboard (int level)
	{
		if (Authenticated) {

			string idName = "YOUR_LEADERBOARD_ID_LEVEL";

			Social.ReportScore(level, idName, (bool success) => {
				// handle success or failure
				Debug.Log("*** HandleLevelReported: success = " + success);
			});
		}
	}
}
