/*
 * Scene picker whose choice sets the background sprite and the matching foreground object, saved
 * in DataCtrl. BtnSkins opens the panel on the first press and starts the close animation on the
 * next. AnimFunc(0) fills the lock overlays and moves the selection marker; any other value hides
 * the panel and resets animState. Locked scenes show an unlock hint instead of switching. ShowSkin
 * applies a scene to the game view without saving it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkinAnimEvent : MonoBehaviour {

	public GameObject background;
	public GameObject selected;
	public Text unlockDesc;
    public Text tips;
    public Text title;

    public GameObject[] skins;
	public Sprite[] sprite;
    public GameObject[] fronts;

	/// <summary>
	/// Index into skins, sprite and fronts for the scene currently chosen in the picker.
	/// </summary>
	private int currScene;

    /// <summary>
    /// -1 is hidden, 0 shown and 1 closing; BtnSkins ignores presses while closing.
    /// </summary>
    private int animState = -1;

	// Use this for initialization
	void Start () {

        tips.text = DataCtrl.Instance.localizationData.tapContinue;
        title.text = DataCtrl.Instance.localizationData.sceneSelect;

		currScene = DataCtrl.Instance.currentScene;
		selected.SetActive(false);
        // Places the marker instantly so the tween in ShowSelected starts from the right spot.
        selected.transform.position = skins[currScene].transform.position;
		ShowSelected();
	}


    public void BtnSkins()
    {
        if (animState == 1) return;
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        unlockDesc.text = string.Empty;
        if (animState == -1)
        {
            animState = 0;
            gameObject.SetActive(true);
        }
        else
        {
            animState = 1;
            GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }


    public void OnBtnSkin(int skinNum)
    {
        // A value of -1 clears the hint, and a slot with no sprite is treated the same way.
        if (skinNum == -1 || sprite[skinNum] == null)
        {
            unlockDesc.text = string.Empty;
            return;
        }
		// A UnityEngine.Object converts to false when null or destroyed, so this also requires a
		// sprite for the slot.
		if (0 != DataCtrl.Instance.GetSceneState(skinNum) && false != sprite[skinNum])
		{
            AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

            unlockDesc.text = string.Empty;
            if (sprite[skinNum])
            {
                background.GetComponent<SpriteRenderer>().sprite = sprite[skinNum];
            }
            //切换Theme
            if (fronts[currScene])
            {
                // Hides the old scene's foreground before currScene changes; otherwise both would
                // stay active.
                fronts[currScene].SetActive(false);
            }
            currScene = skinNum;
            if (fronts[currScene])
            {
                fronts[currScene].SetActive(true);
            }

            DataCtrl.Instance.currentScene = currScene;
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.CURRENTSCENE, DataCtrl.Instance.currentScene);
            DataCtrl.Instance.currLevelSceneId = DataCtrl.Instance.currentScene;

            ShowSelected();
		}
        else if(DataCtrl.Instance.GetSceneState(skinNum) == 0)
        {
            string unlockData = string.Empty;
            // The hint text is chosen by unlock type 1, 2 or 3 and filled with parm1; any other
            // type passes an empty key.
            if (DataCtrl.Instance.sceneLists[skinNum].type == 1)
            {
                unlockData = DataCtrl.Instance.localizationData.signInDay;
            }else if(DataCtrl.Instance.sceneLists[skinNum].type == 2)
            {
                unlockData = DataCtrl.Instance.localizationData.getPointsPerGame;

            }else if(DataCtrl.Instance.sceneLists[skinNum].type == 3)
            {
                unlockData = DataCtrl.Instance.localizationData.brokenUpBalls;
            }
            unlockDesc.text = UtilsCtrl.Instance.GetLocalizeData(unlockData, DataCtrl.Instance.sceneLists[skinNum].parm1);
        }
    }

	public void ShowSkin(int sceneId, bool isInitGame = false)
	{
        if (isInitGame)
        {
            if (false != sprite[sceneId])
            {
                background.GetComponent<SpriteRenderer>().sprite = sprite[sceneId];
            }
            if (false != fronts[sceneId])
            {
                fronts[sceneId].SetActive(true);
            }
        }
        else
        {
            if (false != sprite[sceneId])
            {
                background.GetComponent<SpriteRenderer>().sprite = sprite[sceneId];
            }
            // Hides the foreground of the scene last applied through currLevelSceneId. The init
            // path skips this because no foreground was shown before.
            if (false != fronts[DataCtrl.Instance.currLevelSceneId])
            {
                fronts[DataCtrl.Instance.currLevelSceneId].SetActive(false);
            }
            if (false != fronts[sceneId])
            {
                fronts[sceneId].SetActive(true);
            }
        }
        DataCtrl.Instance.currLevelSceneId = sceneId;
    }

    private void ShowSkinState()
    {
        // Starts at 1, so slot 0 never gets a lock overlay. Child 0 is the overlay; its fill is
        // set to progress and its text to current/total, e.g. 3/10.
        for (int i = 1; i < DataCtrl.Instance.sceneLists.Count; i++)
        {
            if(DataCtrl.Instance.GetSceneState(i) == 0)
            {
                skins[i].transform.GetChild(0).gameObject.SetActive(true);
                ProgressData progressData = DataCtrl.Instance.GetSceneUnLockProgress(i);
                skins[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = progressData.progress;
                skins[i].transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text =
                progressData.current + "/" + progressData.total;
            }
            else
            {
                skins[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    private void ShowSelected()
    {
        selected.SetActive(true);

        // Tweens the marker onto the chosen slot over 0.1 seconds.
        selected.transform.DOMove(skins[currScene].transform.position, 0.1f);
    }


    public void AnimFunc(int state)
    {
        if(state == 0)
        {
            ShowSkinState();
            ShowSelected();
        }else
        {
            animState = -1;
            gameObject.SetActive(false);
        }
    }

    public void AnimOut()
    {
        if (animState == 0) {
			animState = 1;
			GetComponent<Animator>().SetInteger("AnimState", animState);
		}
    }

}
