/*
 * Exercises the menu panels of a launched game: the car and scene pickers, daily reward, drop
 * popup, offline reward, settings, mode switch, feedback and local ads. Each test sends button and
 * animation events to scene paths, then checks texts, sprites and animator states against DataCtrl
 * fields and PlayerPrefs. Date-dependent tests pass a time to Launch and call Reset between
 * launches. Reset keeps the PlayerPrefs folder, so later launches see what earlier ones saved.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PanelTests : GameTest
{
    [Fact]
    public void CarPanelShowsHintsAndSelectsUnlockedCars()
    {
        Launch();
        Send("Canvas/CarList", "BtnCars");
        Assert.True(Active("Canvas/CarList"));
        // Car 2's lock shows 1/3 progress. Tapping it shows its unlock hint and its model even
        // though it is still locked.
        Assert.Equal("1/3", TextOf("Canvas/CarList/Car2/Lock/Progress"));
        Send("Canvas/CarList", "OnBtnCar", "2");
        Assert.Equal("Log in 3 days in a row", TextOf("Canvas/CarList/UnlockDesc"));
        Assert.True(Active("Canvas/CarList/Models/Model2"));

        // Once car 3 is unlocked, tapping it selects it. It is saved as SELECTEDTANK, and its
        // Character tank replaces tank 0.
        Data.SetCarUnlocked(3);
        Send("Canvas/CarList", "OnBtnCar", "3");
        Assert.Equal(3, PlayerPrefs.GetInt(DataObject.SELECTEDTANK));
        Assert.True(Active("Character/Tank3"));
        Assert.False(Active("Character/Tank0"));

        // BtnCars starts the close, and the panel is inactive after the closing animation event 1.
        Send("Canvas/CarList", "BtnCars");
        Send("Canvas/CarList", "AnimFunc", "1");
        Assert.False(Active("Canvas/CarList"));
    }

    [Fact]
    public void ScenePanelShowsHintsAndSwapsTheScene()
    {
        Launch();
        Send("Canvas/SkinsObject", "BtnSkins");
        Wait(0.1f);
        // AnimFunc 0 ends the panel's opening animation before the skin buttons are used.
        Send("Canvas/SkinsObject", "AnimFunc", "0");
        Assert.Equal("0/100", TextOf("Canvas/SkinsObject/Skin1/Lock/Progress"));
        Send("Canvas/SkinsObject", "OnBtnSkin", "1");
        Assert.Equal("Score 100 points in one game", TextOf("Canvas/SkinsObject/UnlockDesc"));

        // Selecting the unlocked scene 2 swaps the background sprite and front layer and saves
        // CURRENTSCENE. After 0.2 seconds the Selected marker sits on Skin2.
        Data.SetSceneUnlocked(2);
        Send("Canvas/SkinsObject", "OnBtnSkin", "2");
        Assert.Equal("Scene2", Get<SpriteRenderer>("Background").sprite.name);
        Assert.True(Active("Background/Front2"));
        Assert.False(Active("Background/Front0"));
        Assert.Equal(2, PlayerPrefs.GetInt(DataObject.CURRENTSCENE));
        Wait(0.2f);
        Assert.Equal(Find("Canvas/SkinsObject/Skin2").transform.position, Find("Canvas/SkinsObject/Selected").transform.position);

        // The first close tap closes.
        Send("Canvas/SkinsObject", "BtnSkins");
        Assert.Equal(1, Get<Animator>("Canvas/SkinsObject").GetInteger("AnimState"));
    }

    [Fact]
    public void DailyRewardOncePerDayThenTheNextSlot()
    {
        Launch("2026-12-14 10:00:00");
        Send("Canvas/DailyReward", "OnBtnDailys");
        Assert.True(Get<Button>("Canvas/DailyReward/Day0").interactable);
        // Two taps on the same day claim only one reward. dailyReward ends at 1 with 100 coins,
        // and day 0 is no longer clickable.
        Send("Canvas/DailyReward", "OnBtnDailyReward", "0");
        Send("Canvas/DailyReward", "OnBtnDailyReward", "1");
        Assert.Equal(1, Data.dailyReward);
        Assert.Equal(100, Data.coinsAmount);
        Assert.Equal("100", TextOf("Canvas/Coins"));
        Assert.False(Get<Button>("Canvas/DailyReward/Day0").interactable);

        // Reset and a launch one day later keep the saved count. Claiming slot 1 moves it to 2 and
        // brings coins from 100 to 300.
        Reset();
        Launch("2026-12-15 10:00:00");
        Assert.Equal(1, Data.dailyReward);
        Send("Canvas/DailyReward", "OnBtnDailys");
        Send("Canvas/DailyReward", "OnBtnDailyReward", "1");
        Assert.Equal(2, Data.dailyReward);
        Assert.Equal(300, Data.coinsAmount);
        Assert.Equal("Day 2", TextOf("Canvas/DailyReward/Day1/Text"));
        // After a short wait, a second OnBtnDailys closes the panel, putting the animator in state
        // 1.
        Wait(0.1f);
        Send("Canvas/DailyReward", "OnBtnDailys");
        Assert.Equal(1, Get<Animator>("Canvas/DailyReward").GetInteger("AnimState"));
    }

    [Fact]
    public void DailyRewardAfterTheFirstWeek()
    {
        Launch("2026-12-14 10:00:00");
        // Setting lastSignInTime to the day before and dailyReward to 7 makes a claim due in the
        // second week. Day 0 then shows Reward0 and day 2 shows Reward1.
        Data.lastSignInTime = "2026-12-13 00:00:00";
        Data.dailyReward = 7;
        Send("Canvas/DailyReward", "OnBtnDailys");
        Assert.Equal("Reward0", Get<Image>("Canvas/DailyReward/Day0/Icon").sprite.name);
        Assert.Equal("Reward1", Get<Image>("Canvas/DailyReward/Day2/Icon").sprite.name);
        // Claiming slot 0 at count 7 pays 35 coins.
        Send("Canvas/DailyReward", "OnBtnDailyReward", "0");
        Assert.Equal(35, Data.coinsAmount);
        Wait(0.1f);
        Send("Canvas/CommonDrop", "CloseDrop");

        Data.lastSignInTime = "2026-12-13 00:00:00";
        Data.dailyReward = 9;
        // At count 9, claiming slot 2 sets scene 8's state to 1.
        Send("Canvas/DailyReward", "OnBtnDailyReward", "2");
        Assert.Equal(1, Data.GetSceneState(8));
        Wait(1.1f);
        Send("Canvas/CommonDrop", "CloseDrop");

        // A coin day past day 10 hands the missed milestone scene out too.
        Data.lastSignInTime = "2026-12-13 00:00:00";
        Data.dailyReward = 15;
        Send("Canvas/DailyReward", "OnBtnDailyReward", "1");
        Assert.Equal(1, Data.GetSceneState(9));
    }

    [Fact]
    public void DropPopupShowsLastFirstAndDoublesCoins()
    {
        Launch();
        var drops = new System.Collections.Generic.List<DropData>
        {
            new DropData { dropType = DropType.SKIN, id = 3, num = 1 },
            new DropData { dropType = DropType.COIN, num = 100 },
            new DropData { dropType = DropType.SKIN, id = 4, num = 1 },
        };
        // Each drop is handed out when its popup shows, starting from the end of the list. Scene 4
        // is unlocked at once, while scene 3 is still locked.
        UtilsCtrl.Instance.ShowDrop(drops, false);
        Assert.Equal((0, 1), (Data.GetSceneState(3), Data.GetSceneState(4)));
        Wait(0.1f);
        // The first CloseDrop moves on to the coin popup, which pays its 100 coins.
        Send("Canvas/CommonDrop", "CloseDrop");
        Assert.Equal(100, Data.coinsAmount);
        // A second CloseDrop leaves the coin popup in place: scene 3 is still locked and the
        // double offer reads 200.
        Send("Canvas/CommonDrop", "CloseDrop");
        Assert.Equal(0, Data.GetSceneState(3));

        Assert.Equal("200", TextOf("Canvas/CommonDrop/Double/DoubleCoins"));
        Send("Canvas/CommonDrop", "BtnDoubleCoins");
        Wait(0.1f);
        // The double pays up to the offered 200, then the next drop shows.
        Assert.Equal(200, Data.coinsAmount);
        Assert.Equal(1, Data.GetSceneState(3));
        Assert.Equal("Scene3", Get<Image>("Canvas/CommonDrop/DropImage").overrideSprite.name);
        Wait(1.1f);
        Send("Canvas/CommonDrop", "CloseDrop");
        Assert.False(Active("Canvas/CommonDrop"));
    }

    [Fact]
    public void OfflineRewardPaysForTheTimeAwayThenHandsOutEarnedCars()
    {
        Launch("2026-12-14 10:00:00");
        // The first launch shows no offline reward. Relaunching one hour later offers X180.
        Assert.False(Active("Canvas/OfflineReward"));
        Reset();
        Launch("2026-12-14 11:00:00");
        Assert.Equal("X180", TextOf("Canvas/OfflineReward/Coins"));
        // Taking the coins with argument false pays the 180 shown and closes the popup.
        Send("Canvas/OfflineReward", "BtnGetOfflineCoins", "false");
        Assert.Equal(180, Data.coinsAmount);
        Assert.False(Active("Canvas/OfflineReward"));

        // With VIDEOADSAMOUNT saved as 3, a launch another hour later with argument true adds 360
        // coins and sets car 3's state to 1.
        Data.WriteUserLocalIntData(DataObject.VIDEOADSAMOUNT, 3);
        Reset();
        Launch("2026-12-14 12:00:00");
        Send("Canvas/OfflineReward", "BtnGetOfflineCoins", "true");
        Wait(0.1f);
        Assert.Equal(180 + 360, Data.coinsAmount);
        Assert.Equal(1, Data.GetCarState(3));
    }

    [Fact]
    public void SettingsToggleOnlyWhenOpen()
    {
        Launch();
        AudioSource bgm = Find("ScriptsMgr").GetComponents<AudioSource>()[(int)AudioType.BGMNORMAL];
        Assert.True(bgm.isPlaying);
        // BtnSound is ignored before the settings panel is open, so soundOff stays 0.
        Send("Canvas/StartObject/Settings", "BtnSound");
        Assert.Equal(0, Data.soundOff);

        // Two quick taps leave the animator at state 1. Only after AnimFunc 0 do the sound and
        // vibrate toggles save 1, stop the music and swap the icon.
        Send("Canvas/StartObject/Settings", "BtnSettings");
        Send("Canvas/StartObject/Settings", "BtnSettings");
        Assert.Equal(1, Get<Animator>("Canvas/StartObject/Settings").GetInteger("AnimState"));
        Send("Canvas/StartObject/Settings", "AnimFunc", "0");
        Send("Canvas/StartObject/Settings", "BtnSound");
        Send("Canvas/StartObject/Settings", "BtnVibrate");
        Assert.Equal((1, 1), (PlayerPrefs.GetInt(DataObject.SOUNDOFF), PlayerPrefs.GetInt(DataObject.VIBRATE)));
        Assert.False(bgm.isPlaying);
        Assert.Equal("SoundOff", Get<Image>("Canvas/StartObject/Settings/Sound").sprite.name);

        // A tap once the panel is open moves the animator to state 2.
        Send("Canvas/StartObject/Settings", "BtnSettings");
        Assert.Equal(2, Get<Animator>("Canvas/StartObject/Settings").GetInteger("AnimState"));
    }

    [Fact]
    public void ModeButtonSwitchesModeAndHud()
    {
        Launch();
        Assert.True(Active("Canvas/Level"));
        // OnBtnMode switches between modes 0 and 1 and saves CURRENTMODE. Mode 1 hides the Level
        // HUD, shows the lives and makes the button read Level mode.
        Send("Canvas/StartObject/Mode", "OnBtnMode");
        Assert.Equal(1, PlayerPrefs.GetInt(DataObject.CURRENTMODE));
        Assert.False(Active("Canvas/Level"));
        Assert.True(Active("Canvas/Lifes/Life0"));
        Assert.Equal("Level mode", TextOf("Canvas/StartObject/Mode/ModeText"));
        Send("Canvas/StartObject/Mode", "OnBtnMode");
        Assert.Equal(0, Data.currentMode);
        Assert.True(Active("Canvas/Level"));
    }

    [Fact]
    public void FeedbackAndLocalAdsOpenTheirLinks()
    {
        Launch();
        Send("Canvas/Feedback", "OnBtnFeedback");
        Assert.True(Active("Canvas/Feedback"));
        // BtnGotoFb logs the page address it opens and closes the panel.
        Send("Canvas/Feedback", "BtnGotoFb");
        Assert.Contains("OpenURL: https://m.facebook.com/examplestudio", Log);
        Assert.False(Active("Canvas/Feedback"));

        Assert.True(Active("Canvas/StartObject/LocalAds/Ad0"));
        // OpenAds opens the gp link of the first local ad entry. CloseAds hides the panel and
        // clears localAdsVisible.
        Send("Canvas/StartObject/LocalAds", "OpenAds");
        Assert.Contains("OpenURL: " + Data.localAdsLists[0].gp, Log);
        Send("Canvas/StartObject/LocalAds", "CloseAds");
        Assert.False(Active("Canvas/StartObject/LocalAds"));
        Assert.False(Data.localAdsVisible);
    }
}
