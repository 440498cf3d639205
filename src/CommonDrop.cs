/*
 * Shows queued rewards one at a time in a single panel and applies each reward at the moment it is
 * shown. ShowDrop adds a new batch to the queue, records whether the batch came from a chest,
 * fills the panel from the queue's last entry and activates the panel. ShowDrops refills the panel
 * from that same last entry for each later drop. CloseDrop and the rewarded-ad branch of Update
 * both remove that entry, then either show the next one or hide the panel; when the batch came
 * from a chest, they open the game-over panel first. dropData and dropType always describe the
 * entry on screen, and both close paths depend on that.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CommonDrop : MonoBehaviour
{
    /// <summary>
    /// Icon for the drop on screen; its overrideSprite is replaced per drop type from gold, scenes,
    /// cars or upgradeLvs.
    /// </summary>
    public Image dropImage;
    public Text dropCount;
    /// <summary>
    /// Holder of the double-coins offer; it is switched on for coin drops and off for skin, car and
    /// upgrade drops.
    /// </summary>
    public GameObject doubleObj;
    public Text doubleCoins;

    public Text dropText;
    public Text collectText;
    public Text doubleText;
    public Text coinsText;

    /// <summary>
    /// Holder of the level, description and value texts; it is switched on only for the four
    /// upgrade types.
    /// </summary>
    public GameObject upgradeProp;
    public Text lvDescText;
    public Text descText;
    public Text currLvText;

    public Text currValueText;
    public Text addValueText;

    /// <summary>
    /// These arrays are indexed directly by the drop id, so each one must be longer than the
    /// largest id its drop type can carry.
    /// </summary>
    public Sprite[] scenes;
    public Sprite[] cars;
    public Sprite gold;
    public Sprite[] upgradeLvs;

    /// <summary>
    /// Copy of the entry at the end of dropList, which is the drop the panel currently shows.
    /// </summary>
    private DropData dropData;
    private DropType dropType;
    /// <summary>
    /// Pending drops. The end of the list is the one on screen, and entries are removed from the
    /// end as each one is closed.
    /// </summary>
    private List<DropData> dropList = new List<DropData>();
    /// <summary>
    /// Earliest Time.time after which CloseDrop accepts another tap; together with touchInterval it
    /// keeps accepted closes at least one second apart.
    /// </summary>
    private float nextTime;
    private float touchInterval = 1.0f;

    /// <summary>
    /// Set by ShowDrop for the whole batch; when the last drop is closed, it decides whether the
    /// game-over panel opens.
    /// </summary>
    private bool isChest;

    // Use this for initialization
    void Start()
    {
        // The fixed labels are filled from localizationData once, when the panel first starts.
        dropText.text = DataCtrl.Instance.localizationData.congratulations;
        collectText.text = DataCtrl.Instance.localizationData.collect;
        doubleText.text = DataCtrl.Instance.localizationData.doubleCoins;
        coinsText.text = DataCtrl.Instance.localizationData.coins + ":";

        // Starting nextTime at the current time lets the first tap through once Time.time has
        // moved past it.
        nextTime = Time.time;
    }

    /// <summary>
    /// Entry point for a new batch. The batch is inserted at the front, so drops already waiting at
    /// the end stay first in line, and the drop shown is the list's last entry. With an empty
    /// queue, that is the last element the HashSet enumerates. Because a HashSet keeps no
    /// duplicates, identical drops in the caller's set count only once.
    /// </summary>
    public void ShowDrop(HashSet<DropData> list , bool chest = false)
    {
        dropList.InsertRange(0, list);
        dropData = dropList[dropList.Count - 1];
        dropType = dropData.dropType;
        // Replaced on every call, so the flag from the most recent batch decides the game-over
        // panel.
        isChest = chest;
        switch (dropType)
        {
            //金币
            case DropType.COIN:
                // Coins are credited when the drop is shown, not when it is closed; closing only
                // plays the effect. A coin drop with num 0 or less changes no widget and credits
                // nothing.
                if (dropData.num > 0)
                {
                    dropImage.overrideSprite = gold;
                    dropCount.text = "X" + dropData.num;

                    doubleObj.SetActive(true);
                    upgradeProp.SetActive(false);
                    // The offer label shows the doubled total, e.g. num 150 shows 300; the extra
                    // 150 is paid only by the ad path in Update.
                    doubleCoins.text = (dropData.num * 2).ToString();

                    // Finds the Canvas by name on every coin drop, so the object must exist under
                    // that exact name.
                    GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(dropData.num);
                }
                break;
            //场景
            case DropType.SKIN:
                // Skins and cars are guarded by id rather than num, so a drop with id 0 or less is
                // skipped without unlocking anything.
                if (dropData.id > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(false);
                    dropImage.overrideSprite = scenes[dropData.id];
                    dropCount.text = "X" + dropData.num;
                    DataCtrl.Instance.SetSceneUnlocked(dropData.id);
                }
                break;
            //坦克
            case DropType.CAR:
                if (dropData.id > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(false);
                    dropImage.overrideSprite = cars[dropData.id];
                    dropCount.text = "X" + dropData.num;
                    DataCtrl.Instance.SetCarUnlocked(dropData.id);
                }
                break;
            //射速
            case DropType.SPEEDLV:
                // The four upgrade cases share one layout: the level label, the current level, the
                // current value and the gain to the next level. All of these are read before
                // SetUpgradeLv is called.
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.fireSpeedLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.speed + ":";
                    // The shown speed adds commonData.initFireSpeed to the table value, while the
                    // gain below uses table values only.
                    currValueText.text = (DataCtrl.Instance.fireSpeeds[DataCtrl.Instance.fireSpeedLv].speed + DataCtrl.Instance.commonData.initFireSpeed).ToString();

                    // At the top level, the index is clamped back to the current level so the
                    // lookup stays in range and the gain reads +0; e.g. with 5 entries and level
                    // 4, nextLv 5 becomes 4.
                    int nextLv = DataCtrl.Instance.fireSpeedLv + 1;
                    if (nextLv >= DataCtrl.Instance.fireSpeeds.Count)
                        nextLv = DataCtrl.Instance.fireSpeedLv;
                    // Uses default formatting, whereas the other three upgrade gains are formatted
                    // with one decimal place.
                    addValueText.text = "+" + (DataCtrl.Instance.fireSpeeds[nextLv].speed - DataCtrl.Instance.fireSpeeds[DataCtrl.Instance.fireSpeedLv].speed);

                    // Receives the drop id, the same value that picked the icon from upgradeLvs.
                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            //威力
            case DropType.POWERLV:
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.firePowerLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.power + ":";
                    currValueText.text = DataCtrl.Instance.firePowers[DataCtrl.Instance.firePowerLv].power.ToString();

                    int nextLv = DataCtrl.Instance.firePowerLv + 1;
                    if (nextLv >= DataCtrl.Instance.firePowers.Count)
                        nextLv = DataCtrl.Instance.firePowerLv;
                    // The "0.0" format keeps one decimal place, e.g. a gain of 1.26 shows as +1.3.
                    addValueText.text = "+" + (DataCtrl.Instance.firePowers[nextLv].power - DataCtrl.Instance.firePowers[DataCtrl.Instance.firePowerLv].power).ToString("0.0");

                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            //金币倍率
            case DropType.COINSLV:
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.coinsUpgradeLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.coins + ":";
                    currValueText.text = DataCtrl.Instance.coinsUpgrades[DataCtrl.Instance.coinsUpgradeLv].bonus.ToString();

                    int nextLv = DataCtrl.Instance.coinsUpgradeLv + 1;
                    if (nextLv >= DataCtrl.Instance.coinsUpgrades.Count)
                        nextLv = DataCtrl.Instance.coinsUpgradeLv;
                    addValueText.text = "+" + (DataCtrl.Instance.coinsUpgrades[nextLv].bonus - DataCtrl.Instance.coinsUpgrades[DataCtrl.Instance.coinsUpgradeLv].bonus).ToString("0.0");

                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            //离线倍率
            case DropType.OFFLINELV:
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.offlineCoinsLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.offline + ":";
                    currValueText.text = DataCtrl.Instance.offlineCoins[DataCtrl.Instance.offlineCoinsLv].bonus.ToString();

                    int nextLv = DataCtrl.Instance.offlineCoinsLv + 1;
                    if (nextLv >= DataCtrl.Instance.offlineCoins.Count)
                        nextLv = DataCtrl.Instance.offlineCoinsLv;
                    addValueText.text = "+" + (DataCtrl.Instance.offlineCoins[nextLv].bonus - DataCtrl.Instance.offlineCoins[DataCtrl.Instance.offlineCoinsLv].bonus).ToString("0.0");

                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            default:
                break;
        }

        // Runs after the switch for every type, including the default case and failed guards;
        // those leave the widgets as they were last set.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Same display and granting as ShowDrop, but for a drop already in the queue. It inserts
    /// nothing, leaves isChest alone and does not activate the panel, because both callers are
    /// reached only while the panel is open.
    /// </summary>
    private void ShowDrops(List<DropData> list)
    {
        // The list passed in is always dropList, so its last entry is the next drop in line now
        // that the previous one has been removed.
        dropData = list[list.Count - 1];
        dropType = dropData.dropType;
        switch (dropType)
        {
            //金币
            case DropType.COIN:
                if (dropData.num > 0)
                {
                    dropImage.overrideSprite = gold;
                    dropCount.text = "X" + dropData.num;

                    doubleObj.SetActive(true);
                    upgradeProp.SetActive(false);
                    doubleCoins.text = (dropData.num * 2).ToString();

                    // Each later coin drop is credited when it is reached, exactly like the first
                    // one.
                    GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(dropData.num);
                }
                break;
            //场景
            case DropType.SKIN:
                if (dropData.id > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(false);
                    dropImage.overrideSprite = scenes[dropData.id];
                    dropCount.text = "X" + dropData.num;
                    DataCtrl.Instance.SetSceneUnlocked(dropData.id);
                }
                break;
            //坦克
            case DropType.CAR:
                if (dropData.id > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(false);
                    dropImage.overrideSprite = cars[dropData.id];
                    dropCount.text = "X" + dropData.num;
                    DataCtrl.Instance.SetCarUnlocked(dropData.id);
                }
                break;
            //射速
            case DropType.SPEEDLV:
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.fireSpeedLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.speed + ":";
                    currValueText.text = (DataCtrl.Instance.fireSpeeds[DataCtrl.Instance.fireSpeedLv].speed + DataCtrl.Instance.commonData.initFireSpeed).ToString();

                    int nextLv = DataCtrl.Instance.fireSpeedLv + 1;
                    if (nextLv >= DataCtrl.Instance.fireSpeeds.Count)
                        nextLv = DataCtrl.Instance.fireSpeedLv;
                    addValueText.text = "+" + (DataCtrl.Instance.fireSpeeds[nextLv].speed - DataCtrl.Instance.fireSpeeds[DataCtrl.Instance.fireSpeedLv].speed);

                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            //威力
            case DropType.POWERLV:
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.firePowerLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.power + ":";
                    currValueText.text = DataCtrl.Instance.firePowers[DataCtrl.Instance.firePowerLv].power.ToString();

                    int nextLv = DataCtrl.Instance.firePowerLv + 1;
                    if (nextLv >= DataCtrl.Instance.firePowers.Count)
                        nextLv = DataCtrl.Instance.firePowerLv;
                    addValueText.text = "+" + (DataCtrl.Instance.firePowers[nextLv].power - DataCtrl.Instance.firePowers[DataCtrl.Instance.firePowerLv].power).ToString("0.0");

                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            //金币倍率
            case DropType.COINSLV:
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.coinsUpgradeLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.coins + ":";
                    currValueText.text = DataCtrl.Instance.coinsUpgrades[DataCtrl.Instance.coinsUpgradeLv].bonus.ToString();

                    int nextLv = DataCtrl.Instance.coinsUpgradeLv + 1;
                    if (nextLv >= DataCtrl.Instance.coinsUpgrades.Count)
                        nextLv = DataCtrl.Instance.coinsUpgradeLv;
                    addValueText.text = "+" + (DataCtrl.Instance.coinsUpgrades[nextLv].bonus - DataCtrl.Instance.coinsUpgrades[DataCtrl.Instance.coinsUpgradeLv].bonus).ToString("0.0");

                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            //离线倍率
            case DropType.OFFLINELV:
                if (dropData.num > 0)
                {
                    doubleObj.SetActive(false);
                    upgradeProp.SetActive(true);
                    dropImage.overrideSprite = upgradeLvs[dropData.id];
                    dropCount.text = "X" + dropData.num;

                    lvDescText.text = DataCtrl.Instance.localizationData.level + ":";
                    currLvText.text = DataCtrl.Instance.offlineCoinsLv.ToString();

                    descText.text = DataCtrl.Instance.localizationData.offline + ":";
                    currValueText.text = DataCtrl.Instance.offlineCoins[DataCtrl.Instance.offlineCoinsLv].bonus.ToString();

                    int nextLv = DataCtrl.Instance.offlineCoinsLv + 1;
                    if (nextLv >= DataCtrl.Instance.offlineCoins.Count)
                        nextLv = DataCtrl.Instance.offlineCoinsLv;
                    addValueText.text = "+" + (DataCtrl.Instance.offlineCoins[nextLv].bonus - DataCtrl.Instance.offlineCoins[DataCtrl.Instance.offlineCoinsLv].bonus).ToString("0.0");

                    DataCtrl.Instance.SetUpgradeLv(dropData.id);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Button handler that dismisses the drop on screen. Taps are debounced: at Time.time 10.0 a
    /// tap passes and sets nextTime to 11.0, a tap at 10.5 returns without doing anything, and a
    /// tap at 11.2 passes again.
    /// </summary>
    public void CloseDrop()
    {
        if (Time.time > nextTime)
            nextTime = Time.time + touchInterval;
        else
            return;

        // Removes the entry on screen; dropType still holds that entry's type for the switch
        // below, because ShowDrops has not run yet.
        dropList.RemoveAt(dropList.Count - 1);

        switch (dropType)
        {
            case DropType.COIN:
                AudioCtrl.Instance.PlaySfx(AudioType.COINPICK);
                // The coin flag is false on a normal close and true on the ad path in Update; it
                // is set before the pooled effect is fetched and enabled.
                ParticlePool.Instance.SetCoinsExtra(false);
                GameObject go = ParticlePool.Instance.GetPooledObject(Vector3.zero, 2);
                go.SetActive(true);
                break;
        }

        // An empty queue ends the batch. Only a chest batch goes on to the game-over panel before
        // this panel hides.
        if (dropList.Count == 0)
        {
            if (isChest)
            {
                GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().ShowGameOver();
            }
            gameObject.SetActive(false);
        }
        else
            ShowDrops(dropList);
    }

    /// <summary>
    /// Only coin drops have an ad offer, and for other types the button does nothing. The reward
    /// itself arrives later through the flags polled in Update.
    /// </summary>
    public void BtnDoubleCoins()
    {
        switch (dropType)
        {
            case DropType.COIN:
                SdkCtrl.Instance.ShowAds(SdkCtrl.ad_double);
                break;
        }
    }

    //看视频领取双倍金币
    private void Update()
    {
        // Polls the SDK's static reward flags every frame while this panel is active. The dropType
        // check keeps the reward from being paid while a non-coin drop is shown.
        if (SdkCtrl.isRewardAdClosed && SdkCtrl.isRewardAdGiven == 1 && dropType == DropType.COIN)
        {
            // The flags are reset first so the condition fails on the next frame and the reward is
            // paid only once.
            SdkCtrl.Instance.ResetRewardState();
            // Adds num on top of the base coins already given when the drop was shown, so the
            // total is the num * 2 that was offered.
            GameObject.Find("Canvas").GetComponent<UICtrl>().AddCoinsAndRefreshUpgrade(dropData.num);
            AudioCtrl.Instance.PlaySfx(AudioType.COINPICK);
            ParticlePool.Instance.SetCoinsExtra(true);
            GameObject go = ParticlePool.Instance.GetPooledObject(Vector3.zero, 2);
            go.SetActive(true);
            // Removes this drop and goes on as CloseDrop does: the next drop, or close.
            dropList.RemoveAt(dropList.Count - 1);
            if (dropList.Count > 0)
            {
                ShowDrops(dropList);
                return;
            }
            if(isChest)
            {
                GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().ShowGameOver();
            }
            gameObject.SetActive(false);
        }
    }
}
