/*
 * Toggles and shows the game mode. OnBtnMode flips DataCtrl.currentMode between 0 and 1, saves it,
 * relabels the button and calls UICtrl.ChangeMode(false). Any other stored value is left
 * unchanged, saved again and not relabelled.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mode : MonoBehaviour {
    public GameObject btnMode;
    public Text modeText;

	// Use this for initialization
	void Start () {
        ShowMode();
    }

    public void OnBtnMode()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        if (DataCtrl.Instance.currentMode == 0)
        {
            DataCtrl.Instance.currentMode = 1;
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            DataCtrl.Instance.currentMode = 0;
        }

        DataCtrl.Instance.WriteUserLocalIntData(DataObject.CURRENTMODE, DataCtrl.Instance.currentMode);

        ShowMode();

        GameObject.Find("Canvas").GetComponent<UICtrl>().ChangeMode(false);
    }

    /// <summary>
    /// Mode 0 shows the endless label and mode 1 shows the level label.
    /// </summary>
    private void ShowMode()
    {
        if (DataCtrl.Instance.currentMode == 0)
        {
            modeText.text = DataCtrl.Instance.localizationData.modeEndless;
        }
        else if (DataCtrl.Instance.currentMode == 1)
        {
            modeText.text = DataCtrl.Instance.localizationData.modeLevel;
        }
    }

    // Update is called once per frame
    void Update () {		
	}
}
