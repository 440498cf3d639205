/*
 * Shows the offline-earnings popup, then hands off to the car unlock drops. ShowOfflineCoins
 * computes the reward and either opens the panel or goes straight to ShowCarAward. The player
 * collects the single amount through BtnGetOfflineCoins or asks for a rewarded ad. Update then
 * polls SdkCtrl's static flags to pay double. Every exit path hides the panel and calls
 * ShowCarAward, so the drop display follows the popup however it closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflineReward : MonoBehaviour
{
	public Text offlineCoin;
	public Text doubleCoins;
    public Text offlineText;
    public Text collectText;
    public Text doubleText;
    public Text coinsText;
    public Text offlineTips;

    /// <summary>
    /// Holds the reward for the collect paths; stays 0 if ShowOfflineCoins never took the reward
    /// branch.
    /// </summary>
    private int coins = 0;

    private void Start()
    {
        offlineText.text = DataCtrl.Instance.localizationData.offlineReward;
        collectText.text = DataCtrl.Instance.localizationData.collect;
        doubleText.text = DataCtrl.Instance.localizationData.doubleCoins;
        coinsText.text = DataCtrl.Instance.localizationData.coins + ":";
        offlineTips.text = DataCtrl.Instance.localizationData.offlineTips;
    }

    public void ShowOfflineCoins(int offlineTimeCount)
	{
		if (offlineTimeCount > 0 && DataCtrl.Instance.isGotOfflineCoins == false)
		{
			// Ceiling of time × base × level bonus; e.g. 7 × 3 × 1.1 = 23.1 gives 24, shown as
			// "X24" with 48 for the doubled offer.
			coins = Mathf.CeilToInt(offlineTimeCount * DataCtrl.Instance.commonData.offlineCoinsBase * DataCtrl.Instance.offlineCoins[DataCtrl.Instance.offlineCoinsLv].bonus);
			offlineCoin.text = "X" + coins;
			doubleCoins.text = coins * 2 + "";
			gameObject.SetActive(true);
			// Once this is set, a later call in the same run takes the else branch and skips the
			// popup.
			DataCtrl.Instance.isGotOfflineCoins = true;
		}
		else
		{
			gameObject.SetActive(false);
			ShowCarAward();
		}
	}

	public void BtnGetOfflineCoins(bool isDouble)
	{
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		if (isDouble)
		{
			// Only starts the ad; the doubled payout happens in Update once SdkCtrl reports the ad
			// closed with a reward.
			SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
		}
		else
		{
			GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(coins);
			AudioCtrl.Instance.PlaySfx(AudioType.COINPICK);
			ParticlePool.Instance.SetCoinsExtra(false);
			GameObject obj = ParticlePool.Instance.GetPooledObject(Vector3.zero, 2);
			obj.SetActive(true);
			gameObject.SetActive(false);
			ShowCarAward();
		}
	}

    private void Update()
    {
        // Depends on ResetRewardState clearing these flags, otherwise the doubled coins would be
        // added again on the next frame.
        if (SdkCtrl.isRewardAdClosed && SdkCtrl.isRewardAdGiven == 1)
        {
            SdkCtrl.Instance.ResetRewardState();
            GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(coins * 2);
            AudioCtrl.Instance.PlaySfx(AudioType.COINPICK);
            ParticlePool.Instance.SetCoinsExtra(true);
            GameObject obj = ParticlePool.Instance.GetPooledObject(Vector3.zero, 2);
            obj.SetActive(true);
            gameObject.SetActive(false);
            ShowCarAward();
        }
    }

    private void ShowCarAward()
    {
        List<DropData> carMultData = DataCtrl.Instance.GetCarUnlockList(2);
        List<DropData> carCollectBrokenData = DataCtrl.Instance.GetCarUnlockList(3);
        List<DropData> carHighestData = DataCtrl.Instance.GetCarUnlockList(4);
        // Merges the lists fetched with codes 2, 3 and 4 into one drop display; nothing is shown
        // when all three are empty.
        carMultData.AddRange(carCollectBrokenData);
        carMultData.AddRange(carHighestData);
        if (carMultData.Count > 0)
        {
            UtilsCtrl.Instance.ShowDrop(carMultData, false);
        }
    }
}
