using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD on "Canvas": coins, level or lives, score and kills of the running game, the gift and
/// restore buttons. Start also opens the offline reward.
/// </summary>
public class UICtrl : MonoBehaviour
{
    public Text coinsText;
    public Text levelText;
    public Text scoreText;
    public Text killText;
    public GameObject[] lifes;
    public GameObject btnGift;
    public GameObject btnRestore;
    public Buff bossBuff;
    public SkinAnimEvent skinAnimEvent;
    public OfflineReward offlineReward;

    private int scoreCount = 0;
    private int currCoins = 0;
    private int enemyKilledAmount = 0;
    private bool isScoreDoubled = false;

    void Start()
    {
        ChangeMode(true);
        coinsText.text = DataCtrl.Instance.coinsAmount.ToString();
        ShowNoAdsStatus();
        skinAnimEvent.ShowSkin(DataCtrl.Instance.currentScene, true);
        offlineReward.ShowOfflineCoins(GetOfflineTime());
    }

    /// <summary>
    /// Seconds from the previous login to the fetched time, 0 when either is unknown.
    /// </summary>
    private int GetOfflineTime()
    {
        if (string.IsNullOrEmpty(DataCtrl.Instance.loginTime) || string.IsNullOrEmpty(DataCtrl.Instance.timeNow))
        {
            return 0;
        }
        TimeSpan offline = Convert.ToDateTime(DataCtrl.Instance.timeNow) - Convert.ToDateTime(DataCtrl.Instance.loginTime);
        return (int)offline.TotalSeconds;
    }

    public int GetScoreCount()
    {
        return scoreCount;
    }

    public int GetCurrCoins()
    {
        return currCoins;
    }

    /// <summary>
    /// Coins won in this game.
    /// </summary>
    public void AddCoins(int coins)
    {
        currCoins += coins;
    }

    /// <summary>
    /// Coins straight into the saved amount.
    /// </summary>
    public void AddCoinsAndRefreshUpgrade(int coins)
    {
        DataCtrl.Instance.coinsAmount += coins;
        DataCtrl.Instance.WriteUserLocalIntData(DataObject.COINSAMOUNT, DataCtrl.Instance.coinsAmount);
        coinsText.text = DataCtrl.Instance.coinsAmount.ToString();
    }

    public bool IsCanDoubleScore()
    {
        return scoreCount > 0 && !isScoreDoubled;
    }

    public void DoubleScore()
    {
        if (!IsCanDoubleScore())
        {
            return;
        }
        isScoreDoubled = true;
        scoreCount *= 2;
        scoreText.text = scoreCount.ToString();
        SaveData();
        PostLeaderboard();
    }

    /// <summary>
    /// Keeps the higher score as the best of the mode, and saves it and the coins.
    /// </summary>
    public void SaveData()
    {
        if (DataCtrl.Instance.currentMode == 1)
        {
            if (scoreCount > DataCtrl.Instance.bestScoreEndless)
            {
                DataCtrl.Instance.bestScoreEndless = scoreCount;
            }
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.BESTSCOREENDLESS, DataCtrl.Instance.bestScoreEndless);
        }
        else
        {
            if (scoreCount > DataCtrl.Instance.bestScore)
            {
                DataCtrl.Instance.bestScore = scoreCount;
            }
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.BESTSCORE, DataCtrl.Instance.bestScore);
        }
        DataCtrl.Instance.WriteUserLocalIntData(DataObject.COINSAMOUNT, DataCtrl.Instance.coinsAmount);
    }

    public void PostLeaderboard()
    {
        if (DataCtrl.Instance.currentMode == 1)
        {
            DMOGameManager.Instance.PostEndlessToLeaderboard(DataCtrl.Instance.bestScoreEndless);
        }
        else
        {
            DMOGameManager.Instance.PostToLeaderboard(DataCtrl.Instance.bestScore);
            DMOGameManager.Instance.PostLevelToLeaderboard(DataCtrl.Instance.currentStage + 1);
        }
    }

    /// <summary>
    /// The gift button shows while ads are on; without ads the banner goes.
    /// </summary>
    public void ShowNoAdsStatus()
    {
        btnGift.SetActive(DataCtrl.Instance.noAds == 0);
        if (DataCtrl.Instance.noAds == 1)
        {
            SdkCtrl.Instance.HideBanner();
        }
    }

    public void ShowRestore(bool isShow)
    {
        btnRestore.SetActive(isShow);
    }

    /// <summary>
    /// Mode 0 shows the level label, mode 1 the life icons.
    /// </summary>
    public void ChangeMode(bool isInit)
    {
        levelText.gameObject.SetActive(DataCtrl.Instance.currentMode == 0);
        for (int i = 0; i < lifes.Length; i++)
        {
            lifes[i].SetActive(DataCtrl.Instance.currentMode == 1);
        }
    }

    public void SetLevelInfo()
    {
        levelText.text = DataCtrl.Instance.localizationData.level + " " + (DataCtrl.Instance.currentStage + 1);
        if (DataCtrl.Instance.currentMode == 1)
        {
            RefreshEndlessLife(lifes.Length);
        }
    }

    public void AddEnemyKilledAmount(bool isRefresh)
    {
        enemyKilledAmount++;
        if (isRefresh)
        {
            killText.text = enemyKilledAmount.ToString();
        }
    }

    public void HideBossBuff()
    {
        bossBuff.UpdateBuff(0);
    }

    public void RefreshEndlessLife(int life)
    {
        for (int i = 0; i < lifes.Length; i++)
        {
            lifes[i].SetActive(i < life);
        }
    }
}
