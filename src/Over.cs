/*
 * Runs the end-of-round screen. Start localizes labels, may show an ad_int ad, posts the
 * leaderboard and saves. It then decides whether to offer doubling coins and score, stores the
 * broken-ball count and shows any scene unlocks earned. Both double buttons record their reward in
 * doubleType and start the same rewarded ad. Update polls SdkCtrl's static flags and applies the
 * recorded reward once the ad closes with a reward.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Over : MonoBehaviour {

	public Text gameCoins;
	public GameObject doubleCoins;
	public Text scoreText;
	public Text restartText;
	public Text doubleText;
	public Text coinsText;

	public GameObject doubleScores;
	public Text highestText;
	public Text highestScore;

	private int currCoins = 0;
	/// <summary>
	/// Stays -1 until a double button is pressed; 0 means coins and 1 means score; while it is -1,
	/// a rewarded close only resets the flags.
	/// </summary>
	private int doubleType = -1;

	void Start()
	{
		scoreText.text = DataCtrl.Instance.localizationData.score;
		restartText.text = DataCtrl.Instance.localizationData.tapContinue;
		doubleText.text = DataCtrl.Instance.localizationData.doubleCoins;
		coinsText.text = DataCtrl.Instance.localizationData.coins + ":";

		AudioCtrl.Instance.PlaySfx(AudioType.UICOUNT);

		if (UtilsCtrl.Instance.CanShowInstAds(0))
		{
			SdkCtrl.Instance.ShowAds(SdkCtrl.ad_int);
		}

		GameObject.Find("Canvas").GetComponent<UICtrl>().PostLeaderboard();
		GameObject.Find("Canvas").GetComponent<UICtrl>().SaveData();

		// The score offer needs mode 1, a ready ad and UICtrl's permission; it previews twice the
		// current score, e.g. 120 shows as 240.
		if (DataCtrl.Instance.currentMode == 1 && SdkCtrl.Instance.IsRewardAdsReady(SdkCtrl.ad_double) && GameObject.Find("Canvas").GetComponent<UICtrl>().IsCanDoubleScore()){
			doubleScores.SetActive(true);
			highestText.text = DataCtrl.Instance.localizationData.highestScore;
			highestScore.text = (GameObject.Find("Canvas").GetComponent<UICtrl>().GetScoreCount() * 2).ToString();
        }else{
			doubleScores.SetActive(false);
        }

		currCoins = GameObject.Find("Canvas").GetComponent<UICtrl>().GetCurrCoins();

		// The coin offer is hidden when the round earned no coins or no ad is ready.
		if (currCoins == 0 || !SdkCtrl.Instance.IsRewardAdsReady(SdkCtrl.ad_double))
		{
			doubleCoins.SetActive(false);
		}
		else
		{

			doubleCoins.SetActive(true);
			gameCoins.text = "+" + currCoins;
		}

		DataCtrl.Instance.WriteUserLocalIntData(DataObject.BROKENBALLS, DataCtrl.Instance.brokenBalls);

		// Type 2 unlocks are checked against the round score and type 3 against the broken-ball
		// total; both lists feed one drop display.
		List<DropData> sceneLevelData = DataCtrl.Instance.GetSceneUnlockList(2, GameObject.Find("Canvas").GetComponent<UICtrl>().GetScoreCount());
		List<DropData> sceneBrokenData = DataCtrl.Instance.GetSceneUnlockList(3, DataCtrl.Instance.brokenBalls);
		sceneLevelData.AddRange(sceneBrokenData);
		if (sceneLevelData.Count > 0)
        {
			UtilsCtrl.Instance.ShowDrop(sceneLevelData, false);
        }
    }

	public void Restart()
	{
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		UtilsCtrl.Instance.Restart();
	}

	private void Update()
	{
		if(SdkCtrl.isRewardAdClosed && SdkCtrl.isRewardAdGiven == 1)
		{
			SdkCtrl.Instance.ResetRewardState();
			if(doubleType == 0)
			{
				GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoins(currCoins);
				// Adds the round's coins a second time, to UICtrl and to the stored total, which
				// is written at once; e.g. 30 coins earned grants another 30.
				DataCtrl.Instance.coinsAmount += currCoins;
				DataCtrl.Instance.WriteUserLocalIntData(DataObject.COINSAMOUNT, DataCtrl.Instance.coinsAmount);
				currCoins = GameObject.Find("Canvas").GetComponent<UICtrl>().GetCurrCoins();
				gameCoins.text = currCoins.ToString();
				doubleCoins.SetActive(false);
			}
			else if(doubleType == 1)
			{
				GameObject.Find("Canvas").GetComponent<UICtrl>().DoubleScore();
				doubleScores.SetActive(false);
			}
		}
	}

	public void DoubleCoins()
	{
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		doubleType = 0;
		SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
	}

	public void DoubleScore()
	{
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		doubleType = 1;
		SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
	}

}
