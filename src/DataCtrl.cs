/*
 * Holds the player's data as a single instance created lazily on the first read of Instance. The
 * constructor runs InitData, which loads both JSON tables first, then reads every saved value from
 * PlayerPrefs with a default, then rebuilds the car and scene unlock lists. Every setter updates
 * its field and writes the value straight back to PlayerPrefs with an immediate Save. Unlock
 * progress and unlock lists choose their counter by the table row's type, and the upgrade levels
 * index the matching tables.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's saved data (PlayerPrefs), the session state and the game's tables
/// (Resources/Config.json) and texts (Resources/Localization.json).
/// </summary>
public class DataCtrl
{
    private static DataCtrl sInstance = null;

    /// <summary>
    /// The first read constructs the object, so the first caller triggers loading the config files
    /// and all saved values.
    /// </summary>
    public static DataCtrl Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new DataCtrl();
            }
            return sInstance;
        }
    }

    // Tables
    public List<CarData> carLists;
    public List<SceneData> sceneLists;
    public List<FireSpeedData> fireSpeeds;
    public List<FirePowerData> firePowers;
    public List<BonusData> coinsUpgrades;
    public List<BonusData> offlineCoins;
    public List<SignAwardData> signAwards;
    public List<LocalAdsData> localAdsLists;
    public CommonData commonData;

    public LocalizationData localizationData;

    // Saved values
    public int bestScore;
    public int bestScoreEndless;
    public int currentStage;
    public int selectedTank;
    public int dailyReward;
    public int coinsUpgradeLv;
    public int offlineCoinsLv;
    public int fireSpeedLv;
    public int firePowerLv;
    public string registerDate;
    public string lastSignInTime;
    public string lastLoginTime;
    public int continuousLoginDays;
    public int noAds;
    public int videoAdsAmount;
    public int doubleAdsAmount;
    public int currentMode;
    public int brokenBalls;
    public int coinsAmount;
    public int soundOff;
    public int vibrate;
    public int currentScene;
    /// <summary>
    /// Private; it only changes through SetRestored.
    /// </summary>
    private int restored;

    /// <summary>
    /// Indexed by id, with the same length as the matching table; entry 0 is always 1.
    /// </summary>
    private List<int> carStates = new List<int>();
    private List<int> sceneStates = new List<int>();

    // Session values
    public IAPType iapType;
    public bool isGotTime;
    public string timeNow;
    public string dateNow;
    public bool isGotOfflineCoins;
    public bool localAdsVisible;
    public int currLevelSceneId;
    public string loginTime;

    private DataCtrl()
    {
        InitData();
    }

    /// <summary>
    /// Public so it can be run again. The lists are cleared before they are refilled, so a second
    /// run does not append duplicate entries.
    /// </summary>
    public void InitData()
    {
        iapType = IAPType.NONE;
        isGotTime = false;
        timeNow = "";
        dateNow = "";
        isGotOfflineCoins = false;

        // The tables must load first, because the ad flag and the two state loops below read their
        // counts.
        LoadConfig();
        LoadLocalization();

        // Local ads show only when the config lists at least one.
        localAdsVisible = localAdsLists.Count > 0;

        bestScore = PlayerPrefs.GetInt(DataObject.BESTSCORE, 0);
        bestScoreEndless = PlayerPrefs.GetInt(DataObject.BESTSCOREENDLESS, 0);
        currentStage = PlayerPrefs.GetInt(DataObject.CURRENTSTAGE, 0);
        selectedTank = PlayerPrefs.GetInt(DataObject.SELECTEDTANK, 0);
        dailyReward = PlayerPrefs.GetInt(DataObject.DAILYREWARD, 0);
        coinsUpgradeLv = PlayerPrefs.GetInt(DataObject.COINSUPGRADELV, 0);
        offlineCoinsLv = PlayerPrefs.GetInt(DataObject.OFFLINECOINSLV, 0);
        fireSpeedLv = PlayerPrefs.GetInt(DataObject.FIRESPEEDLV, 0);
        firePowerLv = PlayerPrefs.GetInt(DataObject.FIREPOWERLV, 0);
        registerDate = PlayerPrefs.GetString(DataObject.REGISTERDATE, "");
        lastSignInTime = PlayerPrefs.GetString(DataObject.LASTSIGNINTIME, "");
        lastLoginTime = PlayerPrefs.GetString(DataObject.LASTLOGINTIME, "");
        loginTime = PlayerPrefs.GetString(DataObject.LOGINTIME, "");
        // Defaults to 1 rather than 0, so a first launch counts as one day in a row.
        continuousLoginDays = PlayerPrefs.GetInt(DataObject.CONTINUOUSLOGINDAYS, 1);
        noAds = PlayerPrefs.GetInt(DataObject.NOADS, 0);
        restored = PlayerPrefs.GetInt(DataObject.RESTORED, 0);
        videoAdsAmount = PlayerPrefs.GetInt(DataObject.VIDEOADSAMOUNT, 0);
        doubleAdsAmount = PlayerPrefs.GetInt(DataObject.DOUBLEADSAMOUNT, 0);
        currentMode = PlayerPrefs.GetInt(DataObject.CURRENTMODE, 0);
        brokenBalls = PlayerPrefs.GetInt(DataObject.BROKENBALLS, 0);
        coinsAmount = PlayerPrefs.GetInt(DataObject.COINSAMOUNT, 0);
        soundOff = PlayerPrefs.GetInt(DataObject.SOUNDOFF, 0);
        vibrate = PlayerPrefs.GetInt(DataObject.VIBRATE, 0);
        currentScene = PlayerPrefs.GetInt(DataObject.CURRENTSCENE, 0);

        carStates.Clear();
        for (int i = 0; i < carLists.Count; i++)
        {
            // Car 0 is always unlocked, whatever was saved. Other cars read a key made of the
            // prefix with the id appended, and default to locked.
            carStates.Add(i == 0 ? 1 : PlayerPrefs.GetInt(DataObject.CARSTATE + i, 0));
        }
        sceneStates.Clear();
        for (int i = 0; i < sceneLists.Count; i++)
        {
            sceneStates.Add(i == 0 ? 1 : PlayerPrefs.GetInt(DataObject.SCENESTATE + i, 0));
        }

        // The level's scene starts as the saved current scene.
        currLevelSceneId = currentScene;
    }

    private void LoadConfig()
    {
        // Resources.Load returns null when the asset is missing, so reading .text throws in that
        // case.
        ConfigData config = JsonUtility.FromJson<ConfigData>(Resources.Load<TextAsset>("Config").text);
        carLists = config.carLists;
        sceneLists = config.sceneLists;
        fireSpeeds = config.fireSpeeds;
        firePowers = config.firePowers;
        coinsUpgrades = config.coinsUpgrades;
        offlineCoins = config.offlineCoins;
        signAwards = config.signAwards;
        localAdsLists = config.localAdsLists;
        commonData = config.commonData;
    }

    private void LoadLocalization()
    {
        localizationData = JsonUtility.FromJson<LocalizationData>(Resources.Load<TextAsset>("Localization").text);
    }

    /// <summary>
    /// Saves after each write, so every change is written out immediately.
    /// </summary>
    public void WriteUserLocalIntData(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public void WriteUserLocalStringData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    // ---- Cars ----

    /// <summary>0 locked, 1 unlocked.</summary>
    public int GetCarState(int id)
    {
        // No range check; an id outside the table throws from the list indexer.
        return carStates[id];
    }

    public void SetCarUnlocked(int id)
    {
        // Updates memory and the saved key together, so the two stay in step.
        carStates[id] = 1;
        WriteUserLocalIntData(DataObject.CARSTATE + id, 1);
    }

    /// <summary>
    /// The counter a car unlock type reads: 1 sign-ins, 2 days logged in in a row,
    /// 3 revive ads watched, 4 double-coins ads watched; 0 none.
    /// </summary>
    private int GetCarCounter(int type)
    {
        switch (type)
        {
            case 1: return dailyReward;
            case 2: return continuousLoginDays;
            case 3: return videoAdsAmount;
            case 4: return doubleAdsAmount;
            default: return 0;
        }
    }

    public ProgressData GetCarUnLockProgress(int id)
    {
        // Type 0 reports 0 of 1, which is a progress of 0.
        if (carLists[id].type == 0)
            return MakeProgress(0, 1);
        // e.g. type 3 with parm1 5 and videoAdsAmount 2 gives 2 of 5, a progress of 0.4.
        return MakeProgress(GetCarCounter(carLists[id].type), carLists[id].parm1);
    }

    /// <summary>A CAR drop for each locked car of this unlock type whose counter reached parm1.</summary>
    public List<DropData> GetCarUnlockList(int type)
    {
        List<DropData> list = new List<DropData>();
        // The counter depends only on the type, so it is read once for the whole loop.
        int counter = GetCarCounter(type);
        for (int i = 0; i < carLists.Count; i++)
        {
            // Unlocked cars are skipped, so once SetCarUnlocked has run a car no longer appears
            // here.
            if (carLists[i].type == type && GetCarState(i) == 0 && counter >= carLists[i].parm1)
            {
                DropData drop;
                drop.dropType = DropType.CAR;
                drop.id = i;
                drop.num = 1;
                list.Add(drop);
            }
        }
        return list;
    }

    // ---- Scenes ----

    /// <summary>0 locked, 1 unlocked.</summary>
    public int GetSceneState(int id)
    {
        return sceneStates[id];
    }

    public void SetSceneUnlocked(int id)
    {
        sceneStates[id] = 1;
        WriteUserLocalIntData(DataObject.SCENESTATE + id, 1);
    }

    /// <summary>
    /// The counter a scene unlock type reads: 1 sign-ins, 2 points in one game (the higher best
    /// score), 3 balls broken; 0 none.
    /// </summary>
    private int GetSceneCounter(int type)
    {
        switch (type)
        {
            case 1: return dailyReward;
            // Takes the higher of the two best scores, e.g. 120 and 340 gives 340.
            case 2: return bestScore > bestScoreEndless ? bestScore : bestScoreEndless;
            case 3: return brokenBalls;
            default: return 0;
        }
    }

    public ProgressData GetSceneUnLockProgress(int id)
    {
        if (sceneLists[id].type == 0)
            return MakeProgress(0, 1);
        return MakeProgress(GetSceneCounter(sceneLists[id].type), sceneLists[id].parm1);
    }

    /// <summary>A SKIN drop for each locked scene of this unlock type with parm1 &lt;= value.</summary>
    public List<DropData> GetSceneUnlockList(int type, int value)
    {
        List<DropData> list = new List<DropData>();
        for (int i = 0; i < sceneLists.Count; i++)
        {
            if (sceneLists[i].type == type && GetSceneState(i) == 0 && sceneLists[i].parm1 <= value)
            {
                DropData drop;
                drop.dropType = DropType.SKIN;
                drop.id = i;
                drop.num = 1;
                list.Add(drop);
            }
        }
        return list;
    }

    private static ProgressData MakeProgress(int current, int total)
    {
        ProgressData data;
        data.current = current;
        data.total = total;
        // Clamps to 1 once the counter reaches the target, e.g. 7 of 5 gives 1. A total of 0 with
        // a current of 0 also gives 1, so the division is never reached with a zero total.
        data.progress = current >= total ? 1f : (float)current / total;
        return data;
    }

    // ---- Upgrades ----

    /// <summary>id 0 fire speed, 1 fire power, 2 coins, 3 offline coins: one level up, up to the table's last row.</summary>
    public void SetUpgradeLv(int id)
    {
        // Each level stops at the table's last index, e.g. with 10 rows a level of 9 stays at 9
        // and nothing is saved. An id outside 0 to 3 changes nothing.
        switch (id)
        {
            case 0:
                if (fireSpeedLv < fireSpeeds.Count - 1)
                {
                    fireSpeedLv++;
                    WriteUserLocalIntData(DataObject.FIRESPEEDLV, fireSpeedLv);
                }
                break;
            case 1:
                if (firePowerLv < firePowers.Count - 1)
                {
                    firePowerLv++;
                    WriteUserLocalIntData(DataObject.FIREPOWERLV, firePowerLv);
                }
                break;
            case 2:
                if (coinsUpgradeLv < coinsUpgrades.Count - 1)
                {
                    coinsUpgradeLv++;
                    WriteUserLocalIntData(DataObject.COINSUPGRADELV, coinsUpgradeLv);
                }
                break;
            case 3:
                if (offlineCoinsLv < offlineCoins.Count - 1)
                {
                    offlineCoinsLv++;
                    WriteUserLocalIntData(DataObject.OFFLINECOINSLV, offlineCoinsLv);
                }
                break;
        }
    }

    public float GetDps()
    {
        // e.g. speed 2 plus initFireSpeed 3, times power 4, gives 20.
        return (fireSpeeds[fireSpeedLv].speed + commonData.initFireSpeed) * firePowers[firePowerLv].power;
    }

    /// <summary>Coins for a sign-in after the first week.</summary>
    public int GetSignInCoins()
    {
        // Rounds up, e.g. a DPS of 20, dailyReward 8, coinsUpgradeLv 1 and offlineCoinsLv 3 give
        // 160 + 1.5 = 161.5, so 162.
        return Mathf.CeilToInt(GetDps() * dailyReward + coinsUpgradeLv * offlineCoinsLv * 0.5f);
    }

    // ---- Purchases ----

    public void SetNoAds(int value)
    {
        // Write-through, like every other setter.
        noAds = value;
        WriteUserLocalIntData(DataObject.NOADS, value);
    }

    public void SetRestored(int value)
    {
        restored = value;
        WriteUserLocalIntData(DataObject.RESTORED, value);
    }
}
