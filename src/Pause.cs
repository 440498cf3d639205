/*
 * Pause overlay: OnBtnPause shows it, refreshes the score and freezes play by setting
 * Time.timeScale to 0. OnBtnResume hides it and restores a timeScale of 1. Both pick boss or
 * normal music from MyGame's boss mode. OnBtnRestart may show an ad_int ad before restarting.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pause : MonoBehaviour
{
	public Text best;
	public Text score;

	public Text bestText;
	public Text scoreText;
	public Text resumeText;

    void Start()
    {
		bestText.text = DataCtrl.Instance.localizationData.highestScore;
		scoreText.text = DataCtrl.Instance.localizationData.score;
		resumeText.text = DataCtrl.Instance.localizationData.tapContinue;

		// Start runs only once, so the best score shown is the value at the panel's first
		// activation.
		best.text = DataCtrl.Instance.bestScore + "";
		score.text = GameObject.Find("Canvas").GetComponent<UICtrl>().GetScoreCount().ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnBtnPause()
    {
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING)
		{
			AudioCtrl.Instance.PauseBgm(AudioType.BGMBOSS);
		}
		else
		{
			AudioCtrl.Instance.PauseBgm(AudioType.BGMNORMAL);
		}
		// The score grows during play, so each pause shows it anew; Start runs only once.
		score.text = GameObject.Find("Canvas").GetComponent<UICtrl>().GetScoreCount().ToString();
		gameObject.SetActive(true);
        // Scaled time stays frozen until OnBtnResume sets it back to 1.
        Time.timeScale = 0.0f;
    }

    public void OnBtnResume()
    {
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		gameObject.SetActive(false);
        Time.timeScale = 1.0f;
		if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING)
		{
			AudioCtrl.Instance.ResumeBgm(AudioType.BGMBOSS);
		}
		else
		{
			AudioCtrl.Instance.ResumeBgm(AudioType.BGMNORMAL);
		}
	}

    public void OnBtnRestart()
    {
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		if (UtilsCtrl.Instance.CanShowInstAds(1))
		{
			SdkCtrl.Instance.ShowAds(SdkCtrl.ad_int);
		}

		UtilsCtrl.Instance.Restart();
	}

}
