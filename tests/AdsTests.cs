/*
 * Drives the ad, analytics and leaderboard wrappers of a launched game through SdkCtrl,
 * PolyBaseApi, PlayGamesPlatform and DMOGameManager. It then checks their effects on static reward
 * flags, DataCtrl counters, PlayerPrefs and the captured console Log. Each test calls Launch
 * first, so every call runs against a game already in scene 1.
 */
using GooglePlayGames;
using Polymer;
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
    [Fact]
    public void RewardAdsGrantAndCountPerPlacement()
    {
        Launch();
        SdkCtrl sdk = SdkCtrl.Instance;
        // A completed reward ad leaves isRewardAdGiven at 1 and isRewardAdClosed true. The double
        // placement shown next adds one to its own counter, so the video and double counts end at
        // one each.
        sdk.ShowAds(SdkCtrl.ad_reward);
        Assert.Equal(1, SdkCtrl.isRewardAdGiven);
        Assert.True(SdkCtrl.isRewardAdClosed);
        sdk.ShowAds(SdkCtrl.ad_double);
        Assert.Equal((1, 1), (Data.videoAdsAmount, Data.doubleAdsAmount));

        // The abandoned ad sets isRewardAdGiven to -1 and pays nothing, so the double count stays
        // at 1.
        PolyBaseApi.AbandonNextRewardAd();
        sdk.ShowAds(SdkCtrl.ad_double);
        Assert.Equal(-1, SdkCtrl.isRewardAdGiven);
        Assert.Equal(1, Data.doubleAdsAmount);

        // As the native plug-in calls them, for the last placement shown.
        sdk.ResetRewardState();
        // ResetRewardState comes before the messages. A "success" give followed by a close then
        // pays the double placement shown last, raising its count from 1 to 2.
        Send("SdkCtrl", "RewardDidGiven", "success");
        Send("SdkCtrl", "RewardVideoDidClose", "closed");
        Assert.Equal(2, Data.doubleAdsAmount);
        // A "failed" give followed by a close sets the flag to -1 and pays nothing. The saved
        // PlayerPrefs value matches the in-memory count of 2.
        Send("SdkCtrl", "RewardDidGiven", "failed");
        Send("SdkCtrl", "RewardVideoDidClose", "closed");
        Assert.Equal(-1, SdkCtrl.isRewardAdGiven);
        Assert.Equal(2, Data.doubleAdsAmount);
        Assert.Equal(2, PlayerPrefs.GetInt(DataObject.DOUBLEADSAMOUNT));
    }

    [Fact]
    public void BannerAndInterstitial()
    {
        Launch();
        // The banner is already showing right after Launch. HideBanner clears it, and showing the
        // bar placement brings it back.
        Assert.True(PolyBaseApi.isBannerShowing);
        SdkCtrl.Instance.HideBanner();
        Assert.False(PolyBaseApi.isBannerShowing);
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_bar);
        Assert.True(PolyBaseApi.isBannerShowing);
        // The interstitial placement logs both its show and close callbacks, each tagged with the
        // same placement name.
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_int);
        Assert.Contains("actionForInterstitialDidShow Callback at: punk_cy", Log);
        Assert.Contains("actionForInterstitialDidClose Callback at: punk_cy", Log);
    }

    [Fact]
    public void FacebookEventsAndPurchaseLogOnlyDuringAPurchase()
    {
        Launch();
        SdkCtrl sdk = SdkCtrl.Instance;
        sdk.LogCompletedTutorialEvent("intro", "t1", true);
        sdk.LogAchievedLevelEvent("3");
        sdk.LogUnlockedAchievementEvent("first win");
        Assert.Contains("fb_mobile_tutorial_completion", Log);
        Assert.Contains("fb_success=1", Log);
        Assert.Contains("fb_level=3", Log);
        Assert.Contains("fb_description=first win", Log);

        // With iapType at its launch value, LogPurchase writes no USD entry. Once iapType is
        // PURCHASE, the same call logs the amount in USD with the android platform.
        sdk.LogPurchase(1.99f);
        Assert.DoesNotContain("USD", Log);
        Data.iapType = IAPType.PURCHASE;
        sdk.LogPurchase(1.99f);
        Assert.Contains("USD", Log);
        Assert.Contains("platform=android", Log);
    }

    [Fact]
    public void LeaderboardsSignInPostAndShow()
    {
        Launch();
        Data.bestScore = 50;
        Data.bestScoreEndless = 70;
        Data.currentStage = 2;
        // Tapping Rank signs in and posts the best score, the endless best and the level. The
        // level posts as currentStage + 1, so stage 2 reports 3.
        Send("Canvas/StartObject/Rank", "onBntRank");
        Assert.True(DMOGameManager.Instance.Authenticated);
        Assert.Equal(50, PlayGamesPlatform.Scores["YOUR_LEADERBOARD_ID_SCORE"]);
        Assert.Equal(70, PlayGamesPlatform.Scores["YOUR_LEADERBOARD_ID_ENDLESS"]);
        Assert.Equal(3, PlayGamesPlatform.Scores["YOUR_LEADERBOARD_ID_LEVEL"]);

        // A score of 10 is lower than the posted 50, so it is not reported. The board keeps 50 and
        // Log records the refusal.
        DMOGameManager.Instance.PostToLeaderboard(10);
        Assert.Equal(50, PlayGamesPlatform.Scores["YOUR_LEADERBOARD_ID_SCORE"]);
        Assert.Contains("Not reporting score", Log);

        // Only the log written after this point is searched, so the second Rank tap, already
        // signed in, must itself log the score board id.
        int before = Log.Length;
        Send("Canvas/StartObject/Rank", "onBntRank");
        Assert.Contains("YOUR_LEADERBOARD_ID_SCORE", Log.Substring(before));
        DMOGameManager.Instance.CaptureScreenshot();
        Assert.Contains("Captured screen", Log);
        DMOGameManager.Instance.SignOut();
        Assert.False(DMOGameManager.Instance.Authenticated);
    }
}
