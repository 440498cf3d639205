/*
 * Declares the game's shared vocabulary: enums for sound ids, game and boss phases, open/close and
 * purchase states and drop kinds, small value structs passed between controllers, the strings used
 * as save keys, and [Serializable] classes with public fields that mirror the config and text
 * JSON. None of it has behaviour of its own; MyGame, UICtrl and UtilsCtrl give it meaning. Enum
 * member order fixes their integer values, so inserting a member renumbers every member after it.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The game's small shared types: sound ids, states, drops, the PlayerPrefs keys and the rows of
/// Resources/Config.json and Resources/Localization.json.
/// </summary>
public enum AudioType
{
    UISELECT,
    UICOUNT,
    UICOUNTDOWN,
    COINPICK,
    BOOMXL,
    WCBEGIN,
    BGMNORMAL,
    BGMBOSS,
}

public enum OverType
{
    NONE,
    PAUSE,
    OVER,
}

/// <summary>
/// MyGame starts at IDEL. Its setStatus sets Time.timeScale to 0 only for GAMEPAUSE and to 1 for
/// every other value, and IsCanbeClickUI is true only in READY.
/// </summary>
public enum GameStatus
{
    IDEL,
    READY,
    GAMING,
    BOSSREADY,
    BOSSING,
    GAMEPAUSE,
    GAMEOVER,
}

public enum BossModeStatue
{
    NONE,
    READY,
    BOSSGAMGING,
}

public enum SettingState
{
    OPENING,
    OPENED,
    CLOSING,
    CLOSED,
}

public enum IAPType
{
    NONE,
    PURCHASE,
    RESTORE,
}

public enum DropType
{
    COIN,
    SKIN,
    CAR,
    SPEEDLV,
    POWERLV,
    COINSLV,
    OFFLINELV,
}

/// <summary>
/// UtilsCtrl.ShowDrop copies a List&lt;DropData&gt; into a HashSet&lt;DropData&gt;, and default
/// struct equality compares all three fields, so two drops {COIN, 0, 50} in the list reach
/// CommonDrop as one.
/// </summary>
public struct DropData
{
    public DropType dropType;
    public int id;
    public int num;
}

public struct ProgressData
{
    public float progress;
    public int current;
    public int total;
}

/// <summary>
/// UtilsCtrl.Awake sets rightBorder to orthographicSize * Screen.width / Screen.height, the
/// half-width of the main camera's view in world units. For example, size 5 on a 1080 by 1920
/// screen gives 5 * 1080 / 1920 = 2.8125.
/// </summary>
public struct ScreenEdge
{
    public float rightBorder;
}

/// <summary>
/// PlayerPrefs keys.
/// </summary>
public static class DataObject
{
    public const string LOGINTIME = "loginTime";
    public const string REGISTERDATE = "registerDate";
    public const string LASTSIGNINTIME = "lastSignInTime";
    public const string LASTLOGINTIME = "lastLoginTime";
    public const string CONTINUOUSLOGINDAYS = "continuousLoginDays";
    public const string VIDEOADSAMOUNT = "videoAdsAmount";
    public const string DOUBLEADSAMOUNT = "doubleAdsAmount";
    public const string SELECTEDTANK = "selectedTank";
    public const string DAILYREWARD = "dailyReward";
    public const string CURRENTMODE = "currentMode";
    public const string BROKENBALLS = "brokenBalls";
    public const string COINSAMOUNT = "coinsAmount";
    public const string VIBRATE = "vibrate";
    public const string SOUNDOFF = "soundOff";
    public const string CURRENTSCENE = "currentScene";
    public const string BESTSCORE = "bestScore";
    public const string BESTSCOREENDLESS = "bestScoreEndless";
    public const string CURRENTSTAGE = "currentStage";
    public const string COINSUPGRADELV = "coinsUpgradeLv";
    public const string OFFLINECOINSLV = "offlineCoinsLv";
    public const string FIRESPEEDLV = "fireSpeedLv";
    public const string FIREPOWERLV = "firePowerLv";
    public const string NOADS = "noAds";
    public const string RESTORED = "restored";
    public const string CARSTATE = "carState";
    public const string SCENESTATE = "sceneState";
}

[Serializable]
public class CarData
{
    public int type;
    public int parm1;
    public int shape_level;
    public int gold_level;
}

[Serializable]
public class SceneData
{
    public int type;
    public int parm1;
}

[Serializable]
public class FireSpeedData
{
    public int speed;
}

[Serializable]
public class FirePowerData
{
    public float power;
}

[Serializable]
public class BonusData
{
    public float bonus;
}

[Serializable]
public class SignAwardData
{
    public int type;
    public int award;
}

[Serializable]
public class LocalAdsData
{
    public string appstore;
    public string gp;
}

[Serializable]
public class CommonData
{
    public int initFireSpeed;
    public float offlineCoinsBase;
    /// <summary>
    /// UtilsCtrl.CanShowInstAds returns true when its per-index call count is a multiple of this,
    /// so 3 gives true on calls 3, 6 and 9. It must be positive, because it is the divisor.
    /// </summary>
    public int instAdsInterval;
}

/// <summary>
/// The root of Resources/Config.json.
/// </summary>
[Serializable]
public class ConfigData
{
    public List<CarData> carLists;
    public List<SceneData> sceneLists;
    public List<FireSpeedData> fireSpeeds;
    public List<FirePowerData> firePowers;
    public List<BonusData> coinsUpgrades;
    public List<BonusData> offlineCoins;
    public List<SignAwardData> signAwards;
    public List<LocalAdsData> localAdsLists;
    public CommonData commonData;
}

/// <summary>
/// The texts of Resources/Localization.json. Templates take {0}.
/// </summary>
[Serializable]
public class LocalizationData
{
    public string brokenUpBalls;
    public string carDesc10;
    public string carDesc11;
    public string carDesc12;
    public string carSelect;
    public string chestReward;
    public string coins;
    public string coinsability;
    public string collect;
    public string congratulations;
    public string continues;
    public string continuousLoginDay;
    public string dailyReward;
    public string day;
    public string doubleCoins;
    public string doubleCoinsTimes;
    public string feedback;
    public string feedbackTips;
    public string getPointsPerGame;
    public string giftPack;
    public string highestScore;
    /// <summary>
    /// UICtrl.SetLevelInfo appends a space and currentStage + 1, so stage 0 shows this text
    /// followed by " 1". The {0} templates are filled by UtilsCtrl.GetLocalizeData through
    /// string.Format.
    /// </summary>
    public string level;
    public string modeEndless;
    public string modeLevel;
    public string nothanks;
    public string offline;
    public string offlineReward;
    public string offlineTips;
    public string open;
    public string power;
    public string revive;
    public string reviveTimes;
    public string sceneSelect;
    public string score;
    public string signInDay;
    public string skip;
    public string speed;
    public string survivability;
    public string tapContinue;
}
