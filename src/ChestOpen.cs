/*
 * Grants a chest's reward after a rewarded ad. GetReward requests the ad, and Update polls the
 * static SdkCtrl flags each frame. Once the ad is closed with isRewardAdGiven equal to 1, it
 * clears the flags, marks the chest opened, shows the drop for the chestId set by Init and hides
 * parentNode.
 */
using UnityEngine;

public class ChestOpen : MonoBehaviour
{
    public GameObject parentNode;
    private int chestId;

    // Use this for initialization
    void Start()
    {

    }

    public void Init(int id)
    {
        chestId = id;
    }

    void Update()
    {
        if (SdkCtrl.isRewardAdClosed && SdkCtrl.isRewardAdGiven == 1)
        {
            // The flags are reset first so the next frame does not grant the reward again.
            SdkCtrl.Instance.ResetRewardState();

            UtilsCtrl.Instance.isChestOpened = true;
            var dropDatas = new System.Collections.Generic.List<DropData>();

            // Chests 0 to 3 each give one level of SPEEDLV, POWERLV, COINSLV or OFFLINELV, with
            // the drop id equal to the chest id.
            if (chestId == 0)   //潜水宝箱 speed
            {
                DropData dropData;
                dropData.dropType = DropType.SPEEDLV;
                dropData.id = 0;
                dropData.num = 1;
                dropDatas.Add(dropData);

                UtilsCtrl.Instance.ShowDrop(dropDatas, true);
            }
            else if (chestId == 1) //空间宝箱 power
            {
                DropData dropData;
                dropData.dropType = DropType.POWERLV;
                dropData.id = 1;
                dropData.num = 1;
                dropDatas.Add(dropData);

                UtilsCtrl.Instance.ShowDrop(dropDatas, true);
            }
            else if (chestId == 2) //黄金宝箱 coins
            {
                DropData dropData;
                dropData.dropType = DropType.COINSLV;
                dropData.id = 2;
                dropData.num = 1;
                dropDatas.Add(dropData);

                UtilsCtrl.Instance.ShowDrop(dropDatas, true);
            }
            else if (chestId == 3) //离线宝箱 offline
            {
                DropData dropData;
                dropData.dropType = DropType.OFFLINELV;
                dropData.id = 3;
                dropData.num = 1;
                dropDatas.Add(dropData);

                UtilsCtrl.Instance.ShowDrop(dropDatas, true);
            }
            else if (chestId == 4)
            {
                DropData dropData;
                dropData.dropType = DropType.COIN;
                dropData.id = 0;
                // For example, GetDps 100, dailyReward 5, coinsUpgradeLv 4 and offlineCoinsLv 3
                // give ceil(500 + 6) = 506, which the floor below raises to 1000.
                dropData.num = Mathf.CeilToInt(DataCtrl.Instance.GetDps() * DataCtrl.Instance.dailyReward + DataCtrl.Instance.coinsUpgradeLv * DataCtrl.Instance.offlineCoinsLv * 0.5f);
                if (dropData.num < 1000)
                {
                    dropData.num = 1000;
                }
                dropDatas.Add(dropData);

                UtilsCtrl.Instance.ShowDrop(dropDatas, true);
            }
            // An unknown chestId still closes the panel and sets isChestOpened, but grants nothing.
            parentNode.SetActive(false);
        }
    }

    //看广告
    public void GetReward()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        // No callback is passed; the outcome reaches this object only through the flags polled in
        // Update.
        SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
    }
}
