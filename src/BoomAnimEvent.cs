/*
 * Calling OnBoomOver deactivates this object's parent, hiding the parent and everything under it.
 */
using UnityEngine;

public class BoomAnimEvent : MonoBehaviour
{
    public void OnBoomOver()
    {
        transform.parent.gameObject.SetActive(false);
    }
}
