/*
 * Launches the game under different clock settings and checks what startup leaves behind: SDK log
 * lines, the server date cut to midnight, the login streak, and whether start-screen animation
 * events let the UI accept clicks. A null time leaves isGotTime false, yet the game still loads.
 */
using UnityEngine;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void StartsTheSdksFetchesTheTimeAndLoadsTheGame()
    {
        Launch("2026-12-14 10:00:00", false);
        Assert.Contains("[GameAnalytics]", Log);
        Assert.Contains("[FB] ActivateApp", Log);
        Assert.Contains("initPolyAdSDK ====>", Log);
        Assert.True(Data.isGotTime);
        // The fetched time is kept with its clock part cut to midnight, and a first launch records
        // that day as the registration date.
        Assert.Equal("2026-12-14 00:00:00", Data.dateNow);
        Assert.Equal("2026-12-14 00:00:00", Data.registerDate);
        Assert.True(Active("Canvas/StartObject"));
    }

    [Fact]
    public void WithoutTimeServerTheGameStillLoads()
    {
        Launch(null);
        Assert.False(Data.isGotTime);
        // Without a server time, the daily-reward button does not open its panel.
        Send("Canvas/DailyReward", "OnBtnDailys");
        Assert.False(Active("Canvas/DailyReward"));
    }

    [Fact]
    public void LoginStreakGrowsOnTheNextDayAndRestartsAfterAGap()
    {
        int[] streak = new int[4];
        string[] days = { "2026-12-14", "2026-12-15", "2026-12-16", "2026-12-18" };
        for (int i = 0; i < days.Length; i++)
        {
            Reset();
            Launch(days[i] + " 09:00:00");
            streak[i] = Data.continuousLoginDays;
        }
        // The skipped day before the fourth launch restarts the streak at 1, and the last login is
        // stored as midnight of that final day.
        Assert.Equal(new[] { 1, 2, 3, 1 }, streak);
        Assert.Equal("2026-12-18 00:00:00", Data.lastLoginTime);
    }

    [Fact]
    public void StartScreenEventsDriveTheGameStatus()
    {
        Launch(tapStart: false);
        MyGame game = Get<MyGame>("ScriptsMgr");
        Assert.False(game.IsCanbeClickUI());
        // Animation event 0 enables clicks, and event 1 further down disables them again.
        Send("Canvas/StartObject", "AnimFunc", "0");
        Assert.True(game.IsCanbeClickUI());
        Assert.Equal(SettingState.CLOSED, GetField(Get<SettingAnimEvent>("Canvas/StartObject/Settings"), "settingState"));
        Assert.Equal(1, Get<Animator>("Canvas/StartObject").GetInteger("AnimState"));

        Send("Canvas/StartObject/Settings", "BtnSettings");
        Send("Canvas/SkinsObject", "BtnSkins");
        Send("Canvas/StartObject", "AnimFunc", "1");
        Assert.False(game.IsCanbeClickUI());
        Assert.Equal("Level 1", TextOf("Canvas/Level"));

        Send("Canvas/StartObject", "AnimOut");
        Assert.Equal(2, Get<Animator>("Canvas/StartObject").GetInteger("AnimState"));
        Assert.Equal(1, Get<Animator>("Canvas/StartObject/UpgradeObject").GetInteger("AnimState"));
        Assert.Equal(2, Get<Animator>("Canvas/StartObject/Settings").GetInteger("AnimState"));
        Assert.Equal(1, Get<Animator>("Canvas/SkinsObject").GetInteger("AnimState"));

        Send("Canvas/StartObject", "GameOver");
        Assert.Equal(3, Get<Animator>("Canvas/StartObject").GetInteger("AnimState"));
    }
}
