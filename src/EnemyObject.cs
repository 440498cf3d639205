using UnityEngine;

/// <summary>
/// An enemy ball of the pool: size 0 small, 1 medium, 2 large, with its number label.
/// </summary>
public class EnemyObject : MonoBehaviour
{
    public int enemySize;
    public GameObject enemyNum;

    private bool isIce = false;

    public void Remove()
    {
        gameObject.SetActive(false);
    }

    public void BoomRemove()
    {
        GameObject go = ParticlePool.Instance.GetPooledObject(transform.position, 0, enemySize);
        go.SetActive(true);
        Remove();
    }

    public void HideEnemyNum()
    {
        enemyNum.SetActive(false);
    }

    public void Ice()
    {
        isIce = true;
    }

    public void ReleaseIce()
    {
        isIce = false;
    }
}
