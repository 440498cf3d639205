using UnityEngine;

/// <summary>
/// The player's tank on "Character": shows the selected tank's model only.
/// </summary>
public class Emitter : MonoBehaviour
{
    public GameObject[] tanks;

    void Start()
    {
        ShowSelectedTank();
    }

    public void ShowSelectedTank()
    {
        for (int i = 0; i < tanks.Length; i++)
        {
            tanks[i].SetActive(i == DataCtrl.Instance.selectedTank);
        }
    }
}
