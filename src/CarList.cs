/*
 * Runs the car selection panel. BtnCars moves it through animState, where -1 is hidden, 0 open and
 * 1 closing, and AnimFunc finishes the open or the close. OnBtnCar either selects and saves an
 * unlocked car or previews a locked one with its unlock text, while ShowCarState draws a lock
 * overlay and progress for each locked slot. Buy starts a purchase whose callback shows the car as
 * a drop and then calls BtnCars again, and Update keeps the selected marker over the slot of
 * currCar.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarList : MonoBehaviour 
{
    public Text price1;
    public Text price2;
    public Text price3;

    public GameObject[] cars;
    public GameObject[] carsModel;
    public GameObject selected;
    public Text unlockDesc;
    public Text shapeText;
    public Text goldText;
    public Image shapeProgress;
    public Image goldProgress;
    public Text tips;
    public Text title;

    /// <summary>
    /// Index of the selected car into both cars and carsModel, so both arrays must use the same car
    /// order.
    /// </summary>
    private int currCar;

    int animState = -1;

    void Start()
    {
        price1.text = IapCtrl.Instance.GetLocalPrice(6);
        price2.text = IapCtrl.Instance.GetLocalPrice(12);
        price3.text = IapCtrl.Instance.GetLocalPrice(30);
        tips.text = DataCtrl.Instance.localizationData.tapContinue;
        title.text = DataCtrl.Instance.localizationData.carSelect;
    }

    public void BtnCars()
    {
        // While closing, clicks are ignored until AnimFunc resets the state to -1.
        if (animState == 1)
        {
            return;
        }
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
        unlockDesc.text = string.Empty;

        // On opening, the marker is hidden until AnimFunc(0) and is first moved onto the saved
        // car, so it never appears over a stale slot.
        if (animState == -1)
        {
            animState = 0;

            currCar = DataCtrl.Instance.selectedTank;

            selected.SetActive(false);
            selected.transform.position = cars[currCar].transform.position;

            ShowCarModel(currCar);

            ShowCarState();
            gameObject.SetActive(true);
        }
        else
        {
            // Any call while the panel is open starts the close; AnimFunc with a non-zero state
            // later resets to -1 and deactivates the panel.
            animState = 1;

            GetComponent<Animator>().SetInteger("AnimState", animState);
        }
    }

    public void OnBtnCar(int carNum)
    {
        // Clicks are ignored whenever MyGame reports that the UI cannot be clicked.
        if (!GameObject.Find("ScriptsMgr").GetComponent<MyGame>().IsCanbeClickUI())
        {
            return;
        }
        // -1 drops any preview of a locked car and shows the selected car again.
        if (carNum == -1)
        {
            unlockDesc.text = string.Empty;
            ShowCarModel(currCar);
        }
        else if (DataCtrl.Instance.GetCarState(carNum) != 0)//解锁
        {
            // Any state other than 0 counts as unlocked: the car becomes selected, is saved under
            // SELECTEDTANK, and the Emitter on Character redraws it.
            AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);
            currCar = carNum;
            DataCtrl.Instance.selectedTank = carNum;
            DataCtrl.Instance.WriteUserLocalIntData(DataObject.SELECTEDTANK, DataCtrl.Instance.selectedTank);

            GameObject.Find("Character").GetComponent<Emitter>().ShowSelectedTank();

            unlockDesc.text = string.Empty;
            ShowCarModel(currCar);
        }
        else if (DataCtrl.Instance.GetCarState(carNum) == 0)//未解锁
        {
            // For a locked car, the unlock rule's type 1 to 4 picks signInDay, continuousLoginDay,
            // reviveTimes or doubleCoinsTimes as the template, which is later filled with parm1.
            string tipContent = string.Empty;
            if (DataCtrl.Instance.carLists[carNum].type == 1)
            {
                tipContent = DataCtrl.Instance.localizationData.signInDay;
            }
            else if (DataCtrl.Instance.carLists[carNum].type == 2)
            {
                tipContent = DataCtrl.Instance.localizationData.continuousLoginDay;
            }
            else if (DataCtrl.Instance.carLists[carNum].type == 3)
            {
                tipContent = DataCtrl.Instance.localizationData.reviveTimes;
            }
            else if (DataCtrl.Instance.carLists[carNum].type == 4)
            {
                tipContent = DataCtrl.Instance.localizationData.doubleCoinsTimes;
            }

            // Cars 10, 11 and 12 show a fixed description instead of the template. The locked car
            // is only previewed, and currCar and the saved selection stay unchanged.
            if (carNum == 10)
            {
                unlockDesc.text = DataCtrl.Instance.localizationData.carDesc10;
            }
            else if (carNum == 11)
            {
                unlockDesc.text = DataCtrl.Instance.localizationData.carDesc11;
            }
            else if (carNum == 12)
            {
                unlockDesc.text = DataCtrl.Instance.localizationData.carDesc12;
            }
            else
            {
                unlockDesc.text = UtilsCtrl.Instance.GetLocalizeData(tipContent, DataCtrl.Instance.carLists[carNum].parm1);
            }
            ShowCarModel(carNum);
        }
    }

    private void ShowSelected()
    {
        selected.SetActive(true);
    }

    public void ShowCarState()
    {
        // Starts at 1, so slot 0 never gets a lock overlay; cars must have at least carLists.Count
        // entries.
        for (int i = 1; i < DataCtrl.Instance.carLists.Count; i++)
        {
            if (DataCtrl.Instance.GetCarState(i) == 0)//未解锁
            {
                // Child 0 is the lock overlay. Its fill shows unlock progress, and its child label
                // reads current/total, for example 3/7. Slots 10 and up also toggle child 1.
                cars[i].transform.GetChild(0).gameObject.SetActive(true);
                if (i >= 10)
                {
                    cars[i].transform.GetChild(1).gameObject.SetActive(true);
                }
                ProgressData progressData = DataCtrl.Instance.GetCarUnLockProgress(i);
                cars[i].transform.GetChild(0).gameObject.GetComponent<Image>().fillAmount = progressData.progress;
                cars[i].transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = progressData.current + "/" + progressData.total;
            }
            else
            {
                cars[i].transform.GetChild(0).gameObject.SetActive(false);
                if (i >= 10)
                {
                    cars[i].transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
    }

    private void ShowCarModel(int currSelect)
    {
        for (int i = 0; i < carsModel.Length; i++)
        {
            if (i == currSelect)
            {
                carsModel[i].SetActive(true);
            }
            else
            {
                carsModel[i].SetActive(false);
            }
        }

        shapeText.text = DataCtrl.Instance.localizationData.survivability + ": " + DataCtrl.Instance.carLists[currSelect].shape_level;
        goldText.text = DataCtrl.Instance.localizationData.coinsability + ": " + DataCtrl.Instance.carLists[currSelect].gold_level;
        // Levels are drawn on a 0 to 10 scale, so a shape_level of 7 fills 0.7 of the bar.
        shapeProgress.fillAmount = DataCtrl.Instance.carLists[currSelect].shape_level / 10.0f;
        goldProgress.fillAmount = DataCtrl.Instance.carLists[currSelect].gold_level / 10.0f;
    }

    public void AnimFunc(int state)
    {
        if (state == 0)
        {
            ShowSelected();
        }
        else
        {
            animState = -1;
            gameObject.SetActive(false);
        }
    }

    public void Buy(int id)
    {
        DataCtrl.Instance.iapType = IAPType.NONE;
        //购买
        IapCtrl.Instance.BuyProductID(id, IapCallBack);
    }

    void IapCallBack(int pId)
    {
        // The product id doubles as the car id, and one CAR drop of that id is shown. BtnCars then
        // closes the panel if it is open, or opens it if it is hidden.
        var dropDatas = new System.Collections.Generic.List<DropData>();

        DropData dropData;
        dropData.dropType = DropType.CAR;
        dropData.id = pId;
        dropData.num = 1;
        dropDatas.Add(dropData);

        if (dropDatas.Count > 0)
        {
            UtilsCtrl.Instance.ShowDrop(dropDatas, false);
        }
        BtnCars();
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame, so the marker stays on the slot even if the slot moves.
        selected.transform.position = cars[currCar].transform.position;
    }
}
