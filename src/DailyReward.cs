/*
 * Daily sign-in panel with a weekly row of seven buttons. The stored count DataCtrl.dailyReward
 * picks which week is shown and the one button that can be claimed. OnBtnDailyReward grants that
 * day's drops through UtilsCtrl.ShowDrop, stores the sign-in time, increments and saves the count,
 * and redraws the row. OnBtnDailys, AnimOut and AnimFunc share animState to open the panel, start
 * its closing animation and hide it when the animation reports back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{
    public Sprite orginSprite;
    public Sprite signSprite;
    public Text dailyText;
    public Button[] dailyRewards;

    public Sprite[] rewardSprites;

    /// <summary>
    /// -1 means closed, 0 open and 1 closing; AnimFunc(1) returns it to -1.
    /// </summary>
    private int animState = -1;

    // Use this for initialization
    void Start()
    {
        dailyText.text = DataCtrl.Instance.localizationData.dailyReward;
    }

    private void ShowRewardList()
    {
        for (int i = 0; i < 7; i++)
        {
            // Numbers the current week: with dailyReward 9 the base is 7, the slots show days 8 to
            // 14, and slot 9 % 7 = 2 (day 10) is today's.
            int day = DataCtrl.Instance.dailyReward / 7 * 7 + i + 1;
            Text text = dailyRewards[i].transform.GetChild(0).GetComponent<Text>();
            text.text = UtilsCtrl.Instance.GetLocalizeData(DataCtrl.Instance.localizationData.day, day);
            // Earlier slots are already claimed and locked. Today's slot is enabled and
            // highlighted only if CanSignIn allows it; any other slot gets the plain sprite, and
            // its interactable flag is left unchanged.
            if (i < DataCtrl.Instance.dailyReward % 7)
            {
                dailyRewards[i].interactable = false;
                dailyRewards[i].GetComponent<Image>().sprite = orginSprite;
            }
            else if (i == DataCtrl.Instance.dailyReward % 7 && UtilsCtrl.Instance.CanSignIn())
            {
                dailyRewards[i].interactable = true;
                dailyRewards[i].GetComponent<Image>().sprite = signSprite;
            }
            else
            {
                dailyRewards[i].GetComponent<Image>().sprite = orginSprite;
            }

            // From the second week on, the reward icon is overridden: days 10, 14, 21 and 30 use
            // rewardSprites 1 to 4, and other days use index 0. First-week icons are not touched
            // here.
            if(DataCtrl.Instance.dailyReward >= 7)
            {
                if(day == 10)
                {
                    dailyRewards[i].transform.GetChild(1).GetComponent<Image>().sprite = rewardSprites[1];
                }
                else if(day == 14)
                {
                    dailyRewards[i].transform.GetChild(1).GetComponent<Image>().sprite = rewardSprites[2];
                }
                else if(day == 21)
                {
                    dailyRewards[i].transform.GetChild(1).GetComponent<Image>().sprite = rewardSprites[3];
                }
                else if(day == 30)
                {
                    dailyRewards[i].transform.GetChild(1).GetComponent<Image>().sprite = rewardSprites[4];
                }
                else
                {
                    dailyRewards[i].transform.GetChild(1).GetComponent<Image>().sprite = rewardSprites[0];
                }
            }
        }
    }

    public void OnBtnDailys()
    {
        // Ignores the tap while UI clicks are blocked, while DataCtrl.isGotTime is false, or while
        // the closing animation plays.
        if (!GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI())
            return;

        if (!DataCtrl.Instance.isGotTime)
            return;

        if (animState == 1)
            return;

        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        // The first tap opens the panel and fills the row; a tap while it is open starts the
        // closing animation instead of hiding it directly.
        if (animState == -1)
        {
            animState = 0;
            gameObject.SetActive(true);
            ShowRewardList();
        }
        else
        {
            animState = 1;
            GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }

    /// <summary>
    /// day is the slot index 0 to 6, and only today's slot is honoured. In the first week, type and
    /// award come from signAwards. Later, the count overrides them: counts 9, 13, 20 and 29 (days
    /// 10, 14, 21 and 30) give scenes 8 to 11 as type 2, and every other day gives GetSignInCoins
    /// as type 1.
    /// </summary>
    public void OnBtnDailyReward(int day)
    {
        if (day == DataCtrl.Instance.dailyReward % 7 && UtilsCtrl.Instance.CanSignIn())
        {
            AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
            int type = DataCtrl.Instance.signAwards[day].type;
            int award = DataCtrl.Instance.signAwards[day].award;
            if(DataCtrl.Instance.dailyReward >= 7)
            {
                if (DataCtrl.Instance.dailyReward == 9)
                {
                    type = 2;
                    award = 8;
                }
                else if (DataCtrl.Instance.dailyReward == 13)
                {
                    type = 2;
                    award = 9;
                }
                else if (DataCtrl.Instance.dailyReward == 20)
                {
                    type = 2;
                    award = 10;
                }
                else if (DataCtrl.Instance.dailyReward == 29)
                {
                    type = 2;
                    award = 11;
                }
                else
                {
                    type = 1;
                    award = DataCtrl.Instance.GetSignInCoins();
                }
            }

            List<DropData> dropList = new List<DropData>();
            // DropData is a struct, so each Add stores a copy and the same local can be refilled
            // for the next entry.
            DropData drop;
            if (type == 1)
            {
                drop.dropType = DropType.COIN;
                drop.id = 0;
                drop.num = award;
                dropList.Add(drop);

                // Coin days also grant any milestone scene whose day has passed but whose state is
                // still 0; e.g. a count of 15 with scene 9 still locked adds scene 9 after the
                // coins.
                if (DataCtrl.Instance.dailyReward >= 10 && DataCtrl.Instance.GetSceneState(8) == 0)
                {
                    drop.dropType = DropType.SKIN;
                    drop.id = 8;
                    drop.num = 1;
                    dropList.Add(drop);
                }
                if (DataCtrl.Instance.dailyReward >= 14 && DataCtrl.Instance.GetSceneState(9) == 0)
                {
                    drop.dropType = DropType.SKIN;
                    drop.id = 9;
                    drop.num = 1;
                    dropList.Add(drop);
                }
                if (DataCtrl.Instance.dailyReward >= 21 && DataCtrl.Instance.GetSceneState(10) == 0)
                {
                    drop.dropType = DropType.SKIN;
                    drop.id = 10;
                    drop.num = 1;
                    dropList.Add(drop);
                }
                if (DataCtrl.Instance.dailyReward >= 30 && DataCtrl.Instance.GetSceneState(11) == 0)
                {
                    drop.dropType = DropType.SKIN;
                    drop.id = 11;
                    drop.num = 1;
                    dropList.Add(drop);
                }
                UtilsCtrl.Instance.ShowDrop(dropList, false);
            }
            else if (type == 2)
            {
                drop.dropType = DropType.SKIN;
                drop.id = award;
                drop.num = 1;
                dropList.Add(drop);
                UtilsCtrl.Instance.ShowDrop(dropList, false);
            }
            else if (type == 3)
            {
                drop.dropType = DropType.CAR;
                drop.id = award;
                drop.num = 1;
                dropList.Add(drop);
                UtilsCtrl.Instance.ShowDrop(dropList, false);
            }

            //写入签到时间
            DataCtrl.Instance.lastSignInTime = DataCtrl.Instance.dateNow;
            // The time and the count are saved for every claimed slot, including a type outside 1
            // to 3 that shows no drop.
            DataCtrl.Instance.WriteUserLocalStringData(DataObject.LASTSIGNINTIME, DataCtrl.Instance.lastSignInTime);
            //累计签到
            DataCtrl.Instance.dailyReward++;
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.DAILYREWARD, DataCtrl.Instance.dailyReward);

            // After the increment, the redraw moves today's slot forward by one, e.g. from index 2
            // to 3, and locks the slot just claimed.
            ShowRewardList();
        }
    }

    /// <summary>
    /// Receives the state reported by the animation; only state 1, the end of closing, resets
    /// animState and hides the panel.
    /// </summary>
    public void AnimFunc(int state)
    {
        if (state == 1)
        {
            animState = -1;
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts closing only from the open state, so it does nothing while the panel is closed or
    /// already closing.
    /// </summary>
    public void AnimOut()
    {
        if (animState == 0)
        {
            animState = 1;
            GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }
}
