/*
 * Switches the shared panel between hidden, pause, chest and game-over views and reports the
 * matching GameStatus to MyGame. Show picks the view from OverType and calls setStatus once at the
 * end. ShowGameOver repeats the game-over view without touching the status.
 */
using UnityEngine;

public class OverPanel : MonoBehaviour {

	public GameObject pauseObj;
	public GameObject overObj;
	public GameObject chestObj;

	public void Show(OverType overType)
	{
		GameStatus gameStatus = GameStatus.IDEL;
		if (OverType.NONE == overType)
		{
			gameObject.SetActive(false);
			if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.READY)
			{
				gameStatus = GameStatus.BOSSREADY;
			}
			else if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING)
			{
				gameStatus = GameStatus.BOSSING;
			}
			else
			{
				gameStatus = GameStatus.GAMING;
			}
			
		}
		else if (OverType.PAUSE == overType)
		{
			gameObject.SetActive(true);
			if (GameObject.Find("ScriptsMgr").GetComponent<MyGame>().GetBossMode() == BossModeStatue.BOSSGAMGING)
			{
				AudioCtrl.Instance.PauseBgm(AudioType.BGMBOSS);
			}
			else
			{
				AudioCtrl.Instance.PauseBgm(AudioType.BGMNORMAL);
			}
			gameStatus = GameStatus.GAMEPAUSE;
			// With no rewarded ad ready, the pause view is skipped. The recursive call shows the
			// over view and sets GAMEOVER itself, and the return keeps GAMEPAUSE from overwriting
			// it.
			if (!SdkCtrl.Instance.IsRewardAdsReady(SdkCtrl.ad_reward)){
				Show(OverType.OVER);
				return;
            }
			pauseObj.SetActive(true);
			overObj.SetActive(false);
		}
		else if (OverType.OVER == overType)
		{
			AudioCtrl.Instance.StopBgm();
			gameStatus = GameStatus.GAMEOVER;
			int chestType = UtilsCtrl.Instance.GetChest();
			// A chest offer needs a chest type of 0 or above and a ready ad. This branch only
			// hides the pause and over children and leaves the panel's own active state unchanged.
			if (chestType >= 0 && SdkCtrl.Instance.IsRewardAdsReady(SdkCtrl.ad_reward))
			{
				pauseObj.SetActive(false);
				overObj.SetActive(false);
				chestObj.GetComponent<Chest>().Init(chestType);
			}
			else
			{
				gameObject.SetActive(true);
				GameObject.Find("Canvas/StartObject").GetComponent<StartAminEvent>().GameOver();

				pauseObj.SetActive(false);
				overObj.SetActive(true);
				chestObj.SetActive(false);
			}
		}
		GameObject.Find("ScriptsMgr").GetComponent<MyGame>().setStatus(gameStatus);
	}

    public void ShowGameOver()
    {
		gameObject.SetActive(true);
		GameObject.Find("Canvas/StartObject").GetComponent<StartAminEvent>().GameOver();

		pauseObj.SetActive(false);
		overObj.SetActive(true);
		chestObj.SetActive(false);
	}
}
