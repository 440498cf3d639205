using UnityEngine;

/// <summary>
/// Camera shake; clear puts the camera back where it started.
/// </summary>
public class ShakeCtrl : MonoBehaviour
{
    private static ShakeCtrl sInstance;
    public static ShakeCtrl Instance
    {
        get { return sInstance; }
    }

    private Vector3 originPos;

    void Awake()
    {
        sInstance = this;
        originPos = transform.position;
    }

    public void clear()
    {
        transform.position = originPos;
    }
}
