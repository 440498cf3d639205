/*
 * Plays the game-over flow of a launched game by sending button and animation events to scene
 * paths. It covers the chest offer, the Over panel with its saving, leaderboard posting and
 * doubling buttons, the Revive offer with its ad, and the pause screen. StartPlay enters play, and
 * most steps wait a little engine time so that deferred UI changes land before the checks. Restart
 * replaces the Canvas, so lookups are made again after it.
 */
using System.Reflection;
using GooglePlayGames;
using Polymer;
using UnityEngine;
using Xunit;

public class GameOverTests : GameTest
{
    /// <summary>
    /// The UICtrl on Canvas is looked up again at each use, because Restart replaces the Canvas
    /// object.
    /// </summary>
    private static UICtrl Ui
    {
        get { return Get<UICtrl>("Canvas"); }
    }

    private static void StartPlay()
    {
        // Animation event argument 1 on StartObject starts a game here. Launch has already sent 0
        // to end the intro.
        Send("Canvas/StartObject", "AnimFunc", "1");
    }

    [Fact]
    public void ChestRewardAfterTheAdAndSkipShowsOver()
    {
        Launch();
        StartPlay();
        Send("Canvas/StartObject/OverPanel", "Show", "OVER");
        Assert.True(Active("Canvas/StartObject/OverPanel/Chest"));
        // The chest id is read before opening because it indexes the types array below. For
        // example, chest 1 must drop POWERLV.
        int chest = (int)GetField(Get<ChestOpen>("Canvas/StartObject/OverPanel/Chest/ChestProp"), "chestId");
        Send("Canvas/StartObject/OverPanel/Chest", "BtnOpen");
        // BtnOpen only moves the chest animator to state 1. The reward comes from the GetReward
        // animation event sent next.
        Assert.Equal(1, Get<Animator>("Canvas/StartObject/OverPanel/Chest/ChestProp").GetInteger("AnimState"));
        Send("Canvas/StartObject/OverPanel/Chest/ChestProp", "GetReward");
        Wait(0.1f);
        Assert.True(UtilsCtrl.Instance.isChestOpened);
        Assert.False(Active("Canvas/StartObject/OverPanel/Chest"));
        DropType[] types = { DropType.SPEEDLV, DropType.POWERLV, DropType.COINSLV, DropType.OFFLINELV, DropType.COIN };
        Assert.Equal(types[chest], GetField(Get<CommonDrop>("Canvas/CommonDrop"), "dropType"));
        Wait(1.1f);
        Send("Canvas/CommonDrop", "CloseDrop");
        Assert.True(Active("Canvas/StartObject/OverPanel/Over"));

        // One chest a game: the next game over goes straight to Over.
        Assert.Equal(-1, UtilsCtrl.Instance.GetChest());
        // Clearing the flag by hand makes the chest offer appear again after Restart, so that
        // BtnSkip can be checked.
        UtilsCtrl.Instance.isChestOpened = false;
        Send("Canvas/StartObject/OverPanel/Over", "Restart");
        Wait(0.1f);
        Send("Canvas/StartObject/OverPanel", "Show", "OVER");
        Send("Canvas/StartObject/OverPanel/Chest", "BtnSkip");
        Assert.False(Active("Canvas/StartObject/OverPanel/Chest"));
        Assert.True(Active("Canvas/StartObject/OverPanel/Over"));
    }

    [Fact]
    public void OverSavesPostsDoublesAndRestarts()
    {
        Launch();
        DMOGameManager.Instance.Authenticate();
        Data.bestScore = 40;
        Data.brokenBalls = 60;
        Data.currentMode = 1;
        StartPlay();
        // scoreCount is set through reflection to 120 and 50 coins are added, so the Over results
        // have known inputs. The chest is marked as opened so that game over skips the chest step.
        SetField(Ui, "scoreCount", 120);
        Ui.AddCoins(50);
        UtilsCtrl.Instance.isChestOpened = true;
        // In mode 1 the Over panel saves 120 as the endless best, saves the broken-balls count,
        // stops the normal music and sets scene 2's state to 1. The doubled-score offer reads 240,
        // twice 120.
        Send("Canvas/StartObject/OverPanel", "Show", "OVER");
        Wait(0.1f);
        Assert.True(Active("Canvas/StartObject/OverPanel/Over"));
        Assert.False(Find("ScriptsMgr").GetComponents<AudioSource>()[(int)AudioType.BGMNORMAL].isPlaying);
        Assert.Equal(120, PlayerPrefs.GetInt(DataObject.BESTSCOREENDLESS));
        Assert.Equal(60, PlayerPrefs.GetInt(DataObject.BROKENBALLS));
        Assert.Equal(1, Data.GetSceneState(2));
        Assert.Equal("240", TextOf("Canvas/StartObject/OverPanel/Over/DoubleScores/HighestScore"));
        Wait(1.1f);
        Send("Canvas/CommonDrop", "CloseDrop");
        Assert.Equal(1, Data.GetSceneState(1));

        // DoubleCoins shows the round's 50 coins doubled to 100 on the label, while coinsAmount
        // stays at 50.
        Send("Canvas/StartObject/OverPanel/Over", "DoubleCoins");
        Wait(0.1f);
        Assert.Equal(50, Data.coinsAmount);
        Assert.Equal("100", TextOf("Canvas/StartObject/OverPanel/Over/GameCoins"));
        // DoubleScore makes 240 the endless best and posts it to the endless board, which works
        // because Authenticate ran at the start. It then hides the offer.
        Send("Canvas/StartObject/OverPanel/Over", "DoubleScore");
        Wait(0.1f);
        Assert.Equal(240, Data.bestScoreEndless);
        Assert.Equal(240, PlayGamesPlatform.Scores["YOUR_LEADERBOARD_ID_ENDLESS"]);
        Assert.False(Active("Canvas/StartObject/OverPanel/Over/DoubleScores"));

        GameObject canvas = Find("Canvas");
        Send("Canvas/StartObject/OverPanel/Over", "Restart");
        Wait(0.1f);
        // Restart builds a new Canvas object, and the new UICtrl starts at score 0.
        Assert.NotEqual(canvas, Find("Canvas"));
        Assert.Equal(0, Ui.GetScoreCount());
    }

    [Fact]
    public void ReviveThroughTheAdInBothModes()
    {
        Launch();
        StartPlay();
        // PAUSE opens the Revive offer and sets the time scale to 0.
        Send("Canvas/StartObject/OverPanel", "Show", "PAUSE");
        Assert.True(Active("Canvas/StartObject/OverPanel/Revive"));
        Assert.Equal(0f, Time.timeScale);
        // A boss skill, a bullet and a shifted camera are set up so that the revive's cleanup can
        // be seen. All of them are hidden or reset, the Kills label reads 1 and time runs again.
        Find("BossObject/Skill0").SetActive(true);
        Find("BulletsPool/Bullet0").SetActive(true);
        Find("Main Camera").transform.position = new Vector3(0.3f, 0, 0);
        Send("Canvas/StartObject/OverPanel/Revive", "Reveie");
        Wait(0.1f);
        Assert.False(Active("Canvas/StartObject/OverPanel"));
        Assert.False(Active("BossObject/Skill0"));
        Assert.False(Active("BulletsPool/Bullet0"));
        Assert.Equal(Vector3.zero, Find("Main Camera").transform.position);
        Assert.Equal("1", TextOf("Canvas/Kills"));
        Assert.Equal(1f, Time.timeScale);

        // In mode 1 the revive also hides the boss buff and leaves two of the three lives shown.
        // The third life returns when play starts again.
        Data.currentMode = 1;
        Send("Canvas/BossBuff", "Init");
        Send("Canvas/StartObject/OverPanel", "Show", "PAUSE");
        Wait(0.1f);
        Send("Canvas/StartObject/OverPanel/Revive", "Reveie");
        Wait(0.1f);
        Assert.False(Active("Canvas/BossBuff"));
        Assert.Equal(new[] { true, true, false }, new[] { Active("Canvas/Lifes/Life0"), Active("Canvas/Lifes/Life1"), Active("Canvas/Lifes/Life2") });
        StartPlay();
        Assert.True(Active("Canvas/Lifes/Life2"));
    }

    [Fact]
    public void ReviveRefusedOrTimedOutLeadsToOver()
    {
        Launch();
        StartPlay();
        UtilsCtrl.Instance.isChestOpened = true;
        Send("Canvas/StartObject/OverPanel", "Show", "PAUSE");
        // Left unanswered, the Revive offer has given way to Over within 6.5 seconds.
        Wait(6.5f);
        Assert.True(Active("Canvas/StartObject/OverPanel/Over"));

        Send("Canvas/StartObject/OverPanel/Over", "Restart");
        Wait(0.1f);
        UtilsCtrl.Instance.isChestOpened = true;
        Send("Canvas/StartObject/OverPanel", "Show", "PAUSE");
        Wait(0.1f);
        // Abandoning the reward ad during a revive also ends at Over.
        PolyBaseApi.AbandonNextRewardAd();
        Send("Canvas/StartObject/OverPanel/Revive", "Reveie");
        Wait(0.1f);
        Assert.True(Active("Canvas/StartObject/OverPanel/Over"));

        // Without a ready reward ad there is nothing to offer: straight to Over.
        Send("Canvas/StartObject/OverPanel/Over", "Restart");
        Wait(0.1f);
        // rewardLoaded is a private static field of PolyBaseApi, so it is cleared through
        // reflection.
        typeof(PolyBaseApi).GetField("rewardLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        UtilsCtrl.Instance.isChestOpened = true;
        Send("Canvas/StartObject/OverPanel", "Show", "PAUSE");
        Assert.False(Active("Canvas/StartObject/OverPanel/Revive"));
        Assert.True(Active("Canvas/StartObject/OverPanel/Over"));
    }

    [Fact]
    public void PauseStopsTimeAndMusicAndResumeRestores()
    {
        Launch();
        StartPlay();
        AudioSource bgm = Find("ScriptsMgr").GetComponents<AudioSource>()[(int)AudioType.BGMNORMAL];
        // Pause stops time and the background music. Resume restores both and hides the panel.
        Send("Canvas/Pause", "OnBtnPause");
        Wait(0.1f);
        Assert.True(Active("Canvas/Pause"));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(bgm.isPlaying);
        Send("Canvas/Pause", "OnBtnResume");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(bgm.isPlaying);
        Assert.False(Active("Canvas/Pause"));

        // The play scores after the first pause: the next pause shows the new score.
        SetField(Get<UICtrl>("Canvas"), "scoreCount", 120);
        Send("Canvas/Pause", "OnBtnPause");
        Assert.Equal("120", TextOf("Canvas/Pause/Score"));
        GameObject canvas = Find("Canvas");
        // OnBtnRestart sets the time scale back to 1 while replacing the Canvas, even though the
        // pause had stopped it.
        Send("Canvas/Pause", "OnBtnRestart");
        Wait(0.1f);
        Assert.Equal(1f, Time.timeScale);
        Assert.NotEqual(canvas, Find("Canvas"));
    }
}
