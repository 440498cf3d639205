/*
 * Gift-pack purchase panel showing the local price of product 24. Buy clears DataCtrl.iapType and
 * starts a purchase with IapCallBack. IapCallBack sets the no-ads flag, refreshes the Canvas
 * status, queues a coin drop and car 10 for display, and closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoAds : MonoBehaviour
{
    public Text price;
    public Text title;

    // Use this for initialization
    void Start()
    {
        price.text = IapCtrl.Instance.GetLocalPrice(24);
        title.text = DataCtrl.Instance.localizationData.giftPack;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBtnNoAds()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Buy(int id)
    {
        DataCtrl.Instance.iapType = IAPType.NONE;
        IapCtrl.Instance.BuyProductID(id, IapCallBack);
    }

    private void IapCallBack(int pId)
    {
        DataCtrl.Instance.SetNoAds(1);
        GameObject.Find("Canvas").GetComponent<UICtrl>().ShowNoAdsStatus();

        List<DropData> dropList = new List<DropData>();
        DropData drop;
        drop.dropType = DropType.COIN;
        drop.id = 0;
        // Computes ceil(GetDps() * dailyReward + coinsUpgradeLv * offlineCoinsLv * 0.5) with a
        // floor of 5000; e.g. 2000 * 4 + 3 * 2 * 0.5 = 8003.
        drop.num = Mathf.CeilToInt(DataCtrl.Instance.GetDps() * DataCtrl.Instance.dailyReward + DataCtrl.Instance.coinsUpgradeLv * DataCtrl.Instance.offlineCoinsLv * 0.5f);
        if (drop.num < 5000)
            drop.num = 5000;
        dropList.Add(drop);

        DropData drop1;
        drop1.dropType = DropType.CAR;
        drop1.id = 10;
        drop1.num = 1;
        dropList.Add(drop1);

        if(dropList.Count > 0)
        {
            UtilsCtrl.Instance.ShowDrop(dropList, false);
        }

        Close();
    }
}
