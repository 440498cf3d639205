using UnityEngine;

/// <summary>
/// The upgrade bar of the start screen.
/// </summary>
public class UpgradeAnimEvent : MonoBehaviour
{
    public void AnimOut()
    {
        GetComponent<Animator>().SetInteger("AnimState", 1);
    }
}
