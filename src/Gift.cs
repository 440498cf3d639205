/*
 * Restores earlier purchases and turns each restored product id into rewards. Restore clears
 * DataCtrl.iapType and passes IapCallBackRestore to the purchase controller, which calls it with a
 * product id. Ids of 10 or more restore the car with that id, and id 1 restores the gift pack;
 * every call ends by hiding the restore button.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gift : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    //恢复礼包
    public void Restore()
    {
        DataCtrl.Instance.iapType = IAPType.NONE;
        IapCtrl.Instance.RestorePurchases(IapCallBackRestore);
    }

    //恢复战车
    private void IapCallBackRestore(int pId)
    {
        //恢复所有解锁战车
        if (pId >= 10)
        {
            List<DropData> dropList = new List<DropData>();
            // The car is queued only while its state is 0, so an already owned car shows nothing.
            if (DataCtrl.Instance.GetCarState(pId) == 0)
            {
                DropData drop;
                drop.dropType = DropType.CAR;
                drop.id = pId;
                drop.num = 1;
                dropList.Add(drop);
            }

            if (dropList.Count > 0)
            {
                //提示通知
                UtilsCtrl.Instance.ShowDrop(dropList, false);
            }
        }
        else if(pId == 1)
        {
            List<DropData> dropList = new List<DropData>();
            if (DataCtrl.Instance.noAds == 0)
            {
                DropData drop;
                drop.dropType = DropType.COIN;
                drop.id = 0;
                // Same amount as the purchase path: e.g. a dps of 100 over 3 sign-ins with levels
                // 4 and 6 gives ceil(300 + 12) = 312, which is raised to the 5000 floor.
                drop.num = Mathf.CeilToInt(DataCtrl.Instance.GetDps() * DataCtrl.Instance.dailyReward + DataCtrl.Instance.coinsUpgradeLv * DataCtrl.Instance.offlineCoinsLv * 0.5f);
                if (drop.num < 5000)
                    drop.num = 5000;
                dropList.Add(drop);
            }
            if (DataCtrl.Instance.GetCarState(10) == 0)
            {
                DropData drop;
                drop.dropType = DropType.CAR;
                drop.id = 10;
                drop.num = 1;
                dropList.Add(drop);
            }

            if (dropList.Count > 0)
            {
                //提示通知
                UtilsCtrl.Instance.ShowDrop(dropList, false);
            }

            //隐藏礼包
            DataCtrl.Instance.SetNoAds(1);
            GameObject.Find("Canvas").GetComponent<UICtrl>().ShowNoAdsStatus();

        }
        // Runs for any id, including ids that neither branch handles.
        GameObject.Find("Canvas").GetComponent<UICtrl>().ShowRestore(false);
    }
}
