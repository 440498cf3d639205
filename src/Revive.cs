/*
 * Revive offer with a six-second countdown; when the countdown runs out, Update calls NoThanks.
 * Pressing Reveie sets isRevive, which stops the countdown and makes Update poll SdkCtrl's static
 * reward flags. A rewarded close resumes music, hides the over panel, clears the pools and then
 * restores state for the current mode. A close without reward shows the game-over flow, as
 * NoThanks does.
 */
using UnityEngine;
using UnityEngine.UI;

public class Revive : MonoBehaviour
{
	public Image progress;

	public Text noThanks1;
	public Text reviveText1;
	public Text continueText;
	public Text reviveTime;
	public GameObject btnNoThanks;
	
	private float timeCount = 0;
	/// <summary>
	/// Never cleared here, so once an ad is requested the countdown stays stopped for this
	/// instance.
	/// </summary>
	private bool isRevive = false;

	void Start()
	{
		AudioCtrl.Instance.PlaySfx(AudioType.UICOUNTDOWN);
		timeCount = 6;
		progress.fillAmount = 1f;
		reviveTime.text = timeCount + "";
		continueText.text = DataCtrl.Instance.localizationData.continues;
		reviveText1.text = DataCtrl.Instance.localizationData.revive;
		noThanks1.text = DataCtrl.Instance.localizationData.nothanks;
	}

	void SetProgress(float fill)
	{
		progress.fillAmount = fill;
		// Floors the remaining seconds, so 5.4 left shows "5".
		reviveTime.text = Mathf.FloorToInt(timeCount) + "";
	}

	private void Update()
	{
		if (false == isRevive)
		{
			// Unscaled time keeps the countdown running even when Time.timeScale is 0.
			timeCount -= Time.unscaledDeltaTime;
			// Removes a sixth of the bar per second, so it empties as timeCount reaches 0.
			SetProgress(progress.fillAmount - Time.unscaledDeltaTime / 6);
			if (timeCount <= 0)
			{
				NoThanks();
			}
		}
		else
		{
			if (SdkCtrl.isRewardAdClosed && SdkCtrl.isRewardAdGiven == 1)
			{
				SdkCtrl.Instance.ResetRewardState();
				if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING)
				{
					AudioCtrl.Instance.ResumeBgm(AudioType.BGMBOSS);
				}
				else
				{
					AudioCtrl.Instance.ResumeBgm(AudioType.BGMNORMAL);
				}
				GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.NONE);
				BulletsPool.Instance.clear();
				EnemysPool.Instance.clear();
				ParticlePool.Instance.clear();
				ShakeCtrl.Instance.clear();
				if(DataCtrl.Instance.currentMode == 0)
				{
					GameObject.Find("BossObject").GetComponent<BossCtrl>().ReleaseAllSkills();
					if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() != BossModeStatue.BOSSGAMGING)
					{
						GameObject.Find("Canvas").GetComponent<UICtrl>().AddEnemyKilledAmount(true);
					}
				}else if(DataCtrl.Instance.currentMode == 1)
				{
					GameObject.Find("Canvas").GetComponent<UICtrl>().HideBossBuff();
					GameObject.Find("Canvas").GetComponent<UICtrl>().RefreshEndlessLife(2);
				}
			}
			else if (SdkCtrl.isRewardAdClosed && SdkCtrl.isRewardAdGiven != 1)
			{
				SdkCtrl.Instance.ResetRewardState();
				GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.OVER);
			}
		}
	}

	public void Reveie()
	{
		isRevive = true;
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		AudioCtrl.Instance.StopSfx(AudioType.UICOUNTDOWN);
		SdkCtrl.Instance.ShowAds(SdkCtrl.ad_reward);
	}

	public void NoThanks()
	{
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		AudioCtrl.Instance.StopSfx(AudioType.UICOUNTDOWN);
		GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().Show(OverType.OVER);
	}

}
