/*
 * Shows a shrinking fill indicator: Init refills the first child's Image and activates the object,
 * UpdateBuff stores a new fraction, and Update copies that fraction to the image every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class Buff : MonoBehaviour
{
    float fillAmount = 1;

    // Use this for initialization
    void Start()
    {

    }

    public void Init()
    {
        transform.GetChild(0).GetComponent<Image>().fillAmount = 1f;
        fillAmount = 1;

        //然后激活自己
        gameObject.SetActive(true);
    }

    public void UpdateBuff(float percent)
    {
        fillAmount = percent;
        // A fraction of zero or less hides the indicator, and only Init shows it again.
        if (fillAmount <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        transform.GetChild(0).GetComponent<Image>().fillAmount = fillAmount;
    }
}
