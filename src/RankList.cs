using UnityEngine;

public class RankList : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void onBntRank()
    {
        // Clicks are ignored while MyGame reports the UI as not clickable.
        if (false == GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI())
        {
            return;
        }
		AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
		DMOGameManager.Instance.ShowLeaderboardUI();
	}
}
