using UnityEngine;

public class LocalAds : MonoBehaviour
{
    public GameObject[] adList;
    private int adsId;

    // Use this for initialization
    void Start () {
        if(!DataCtrl.Instance.localAdsVisible)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
            adsId = 0;
            ShowLocalAds();
        }
	}

    private void ShowLocalAds()
    {
        for(int i = 0; i < adList.Length; i++)
        {
            if(i == adsId)
            {
                adList[i].SetActive(true);
            }
            else
            {
                adList[i].SetActive(false);
            }
        }
    }

    public void OpenAds()
    {
#if UNITY_IPHONE
        string adUrl = DataCtrl.Instance.localAdsLists[adsId].appstore;
#else
        string adUrl = DataCtrl.Instance.localAdsLists[adsId].gp;
#endif
        Application.OpenURL(adUrl);
    }

    //隐藏广告
    public void CloseAds()
    {
        DataCtrl.Instance.localAdsVisible = false;
        gameObject.SetActive(false);
    }
}
