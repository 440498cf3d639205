/*
 * Feedback panel whose localized title and tip are set in Start. OnBtnFeedback shows the panel,
 * and BtnGotoFb opens a fixed web page in the browser and then hides the panel through Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feedback : MonoBehaviour {
    public Text feedbackText;
    public Text feedbackMsg;

	// Use this for initialization
	void Start () {
        feedbackText.text = DataCtrl.Instance.localizationData.feedback;
        feedbackMsg.text = DataCtrl.Instance.localizationData.feedbackTips;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnBtnFeedback()
    {
        gameObject.SetActive(true);
    }

    //实际跳转到FB群组
    public void BtnGotoFb()
    {
        Application.OpenURL("https://m.facebook.com/examplestudio");
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
