/*
 * Chest reward panel: Init calls hideNum on the enemy pool, hands the chest id to the ChestOpen
 * child and shows the panel. BtnOpen swaps the buttons for the open effect and sets the chest's
 * AnimState to 1, while BtnSkip shows the game-over panel and hides this one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Chest : MonoBehaviour
{
    public GameObject btnSkip, btnOpen, effectOpen, chestProp;
    public Text openText, skipText, title;
    // Use this for initialization
    void Start()
    {
        openText.text = DataCtrl.Instance.localizationData.open;
        skipText.text = DataCtrl.Instance.localizationData.skip;
        title.text = DataCtrl.Instance.localizationData.chestReward;
    }

    public void Init(int chestId)
    {
        EnemysPool.Instance.hideNum();
        chestProp.GetComponent<ChestOpen>().Init(chestId);
        gameObject.SetActive(true);
    }

    public void BtnOpen()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        effectOpen.SetActive(true);
        btnSkip.SetActive(false);
        btnOpen.SetActive(false);

        chestProp.GetComponent<Animator>().SetInteger("AnimState", 1);
    }

    public void BtnSkip()
    {
        AudioCtrl.Instance.PlaySfx(AudioType.UISELECT);

        // Found by full path on each call, so the panel must sit at Canvas/StartObject/OverPanel.
        GameObject.Find("Canvas/StartObject/OverPanel").GetComponent<OverPanel>().ShowGameOver();
        gameObject.SetActive(false);
    }
}
