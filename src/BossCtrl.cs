using UnityEngine;

/// <summary>
/// The boss on "BossObject" with its skill objects.
/// </summary>
public class BossCtrl : MonoBehaviour
{
    public GameObject[] skills;

    public void ReleaseAllSkills()
    {
        for (int i = 0; i < skills.Length; i++)
        {
            skills[i].SetActive(false);
        }
    }
}
