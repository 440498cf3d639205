using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared helpers on "ScriptsMgr": screen border, chest roll, sign-in and interstitial checks,
/// texts with values, the drop popup and the restart.
/// </summary>
public class UtilsCtrl : MonoBehaviour
{
    private static UtilsCtrl sInstance;
    public static UtilsCtrl Instance
    {
        get { return sInstance; }
    }

    public CommonDrop commonDrop;

    public ScreenEdge screenEdge;
    /// <summary>
    /// Set once a chest was opened in this game; the scene reload of the next game clears it.
    /// </summary>
    public bool isChestOpened = false;

    /// <summary>
    /// Calls of CanShowInstAds per index (0 over, 1 pause), kept across scene reloads.
    /// </summary>
    private static int[] instAdsCounts = new int[2];

    void Awake()
    {
        sInstance = this;
        Camera cam = Camera.main;
        screenEdge.rightBorder = cam.orthographicSize * Screen.width / Screen.height;
    }

    /// <summary>
    /// -1 once a chest was opened in this game, else a chest type 0 to 4.
    /// </summary>
    public int GetChest()
    {
        if (isChestOpened)
        {
            return -1;
        }
        return UnityEngine.Random.Range(0, 5);
    }

    /// <summary>
    /// The time is known, and there was no sign-in yet or the last one was on an earlier day.
    /// </summary>
    public bool CanSignIn()
    {
        if (!DataCtrl.Instance.isGotTime)
        {
            return false;
        }
        if (DataCtrl.Instance.dailyReward == 0)
        {
            return true;
        }
        return Convert.ToDateTime(DataCtrl.Instance.lastSignInTime).Date < Convert.ToDateTime(DataCtrl.Instance.dateNow).Date;
    }

    /// <summary>
    /// Never without ads; else true on every instAdsInterval-th call for that index.
    /// </summary>
    public bool CanShowInstAds(int index)
    {
        if (DataCtrl.Instance.noAds == 1)
        {
            return false;
        }
        instAdsCounts[index]++;
        return instAdsCounts[index] % DataCtrl.Instance.commonData.instAdsInterval == 0;
    }

    public string GetLocalizeData(string template, int value)
    {
        return string.Format(template, value);
    }

    public void ShowDrop(List<DropData> list, bool chest)
    {
        commonDrop.ShowDrop(new HashSet<DropData>(list), chest);
    }

    public void Restart()
    {
        Time.timeScale = 1.0f;
        SceneManager.LoadScene(1);
    }
}
