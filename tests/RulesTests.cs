/*
 * Checks the game's unlock, upgrade and interstitial-ad rules by writing counters on the shared
 * Data object directly and reading back unlock lists, progress, DPS and drop text. Expected values
 * follow from the counters set in each test, not from play. The interstitial test also checks that
 * per-index call counts carry over a scene reload.
 */
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void CarUnlockListsAndProgressFollowTheirCounters()
    {
        Data.continuousLoginDays = 2;
        Assert.Empty(Data.GetCarUnlockList(2));
        ProgressData progress = Data.GetCarUnLockProgress(2);
        // A two-day streak against a target of three gives 2 of 3, so the ratio is 2/3.
        Assert.Equal((2, 3, 2f / 3), (progress.current, progress.total, progress.progress));

        Data.continuousLoginDays = 8;
        // Eight days meets the targets of cars 2 and 5, and progress is capped at 1 rather than
        // rising to 8/3.
        Assert.Equal(new[] { 2, 5 }, Data.GetCarUnlockList(2).ConvertAll(d => d.id).ToArray());
        Assert.Equal(1f, Data.GetCarUnLockProgress(2).progress);
        Data.doubleAdsAmount = 3;
        Assert.Equal(4, Assert.Single(Data.GetCarUnlockList(4)).id);
        // Marking car 2 unlocked drops it from the list even though its counter still qualifies.
        Data.SetCarUnlocked(2);
        Assert.Equal(5, Assert.Single(Data.GetCarUnlockList(2)).id);
        Assert.Equal((0, 1), (Data.GetCarUnLockProgress(10).current, Data.GetCarUnLockProgress(10).total));
    }

    [Fact]
    public void SceneUnlockListsAndProgress()
    {
        // Type 2 with 300 qualifies scenes 1 and 3; for type 3, 50 is the exact threshold, since
        // 49 yields nothing.
        Assert.Equal(new[] { 1, 3 }, Data.GetSceneUnlockList(2, 300).ConvertAll(d => d.id).ToArray());
        Assert.Equal(DropType.SKIN, Data.GetSceneUnlockList(3, 50)[0].dropType);
        Assert.Empty(Data.GetSceneUnlockList(3, 49));
        Data.bestScore = 40;
        Data.bestScoreEndless = 90;
        // Scene 1 progress follows bestScoreEndless, not bestScore, so it reads 90.
        Assert.Equal(90, Data.GetSceneUnLockProgress(1).current);
        Data.dailyReward = 12;
        Assert.Equal((12, 14), (Data.GetSceneUnLockProgress(9).current, Data.GetSceneUnLockProgress(9).total));
        Data.SetSceneUnlocked(1);
        Assert.Equal(3, Assert.Single(Data.GetSceneUnlockList(2, 300)).id);
    }

    [Fact]
    public void UpgradesStopAtTheTopLevelAndRaiseDps()
    {
        Assert.Equal(5f, Data.GetDps());
        // Ten speed upgrades are more than the table holds, so the level stops at its last index.
        for (int i = 0; i < 10; i++) Data.SetUpgradeLv(0);
        Data.SetUpgradeLv(1);
        Assert.Equal(Data.fireSpeeds.Count - 1, Data.fireSpeedLv);
        Assert.Equal(1, Data.firePowerLv);
        // DPS is the fire speed at its level plus 5, multiplied by the power at firePowerLv.
        Assert.Equal((Data.fireSpeeds[Data.fireSpeedLv].speed + 5) * Data.firePowers[1].power, Data.GetDps());
        Assert.Equal(Data.fireSpeedLv, UnityEngine.PlayerPrefs.GetInt(DataObject.FIRESPEEDLV));
    }

    [Fact]
    public void UpgradeDropAtTheTopLevelShowsNoGain()
    {
        Launch();
        while (Data.fireSpeedLv < Data.fireSpeeds.Count - 1) Data.SetUpgradeLv(0);
        var drop = new System.Collections.Generic.List<DropData> { new DropData { dropType = DropType.SPEEDLV, id = 0, num = 1 } };
        UtilsCtrl.Instance.ShowDrop(drop, false);
        // At the top speed level there is no next step, so the gain shows +0.
        Assert.Equal("+0", TextOf("Canvas/CommonDrop/Upgrade/AddValue"));

        Data.offlineCoinsLv = 0;
        drop[0] = new DropData { dropType = DropType.OFFLINELV, id = 3, num = 1 };
        UtilsCtrl.Instance.ShowDrop(drop, false);
        Wait(1.1f);
        Send("Canvas/CommonDrop", "CloseDrop");
        Assert.Equal("+0.2", TextOf("Canvas/CommonDrop/Upgrade/AddValue"));
        Assert.Equal(1, Data.offlineCoinsLv);
    }
}

public class InterstitialRuleTests : GameTest
{
    [Fact]
    public void InterstitialEveryThirdCallPerIndexAndNeverWithoutAds()
    {
        Launch();
        UtilsCtrl utils = UtilsCtrl.Instance;
        // Each index keeps its own count: index 0 returns true on its third call, while index 1 is
        // still false on its first.
        Assert.Equal(new[] { false, false, true, false }, new[] { utils.CanShowInstAds(0), utils.CanShowInstAds(0), utils.CanShowInstAds(0), utils.CanShowInstAds(1) });
        Send("Canvas/Pause", "OnBtnRestart");
        Wait(0.1f);
        // Counts go on across the reload: one call above, one in OnBtnRestart, this third one.
        Assert.True(UtilsCtrl.Instance.CanShowInstAds(1));
        Data.noAds = 1;
        // With noAds set, none of the next three calls for index 1 returns true, though one of
        // them would otherwise be a third call.
        Assert.False(UtilsCtrl.Instance.CanShowInstAds(1) || UtilsCtrl.Instance.CanShowInstAds(1) || UtilsCtrl.Instance.CanShowInstAds(1));
    }
}
