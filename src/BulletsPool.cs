using UnityEngine;

/// <summary>
/// Holds the bullets as its children.
/// </summary>
public class BulletsPool : MonoBehaviour
{
    private static BulletsPool sInstance;
    public static BulletsPool Instance
    {
        get { return sInstance; }
    }

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Hides the active bullets.
    /// </summary>
    public void clear()
    {
        foreach (Transform bullet in transform)
        {
            if (bullet.gameObject.activeInHierarchy)
            {
                bullet.gameObject.SetActive(false);
            }
        }
    }
}
