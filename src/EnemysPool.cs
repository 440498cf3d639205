/*
 * Keeps reusable enemy objects in three sizes, indexed 0 small, 1 medium and 2 large, behind a
 * static Instance set in Awake. Awake prewarms 8 small, 5 medium and 3 large inactive copies
 * parented to the pool. GetPooledObject hands out an inactive one in round-robin order or
 * instantiates another. clear, hideNum, boomClear, ice and releaseIce each call the matching
 * EnemyObject method on every active enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemysPool : MonoBehaviour
{
	private static EnemysPool enemysPoolInstance;
	public static EnemysPool Instance
	{
	    get { return enemysPoolInstance; }
	}

	//===种类
	public GameObject enemyLPrefab;
	//===种类
	public GameObject enemyMPrefab;
	public GameObject enemySPrefab;

	/// <summary>
	/// One list per size; the index must match enemyObjects and the enemySize passed to
	/// GetPooledObject.
	/// </summary>
	private List<GameObject>[] pooledEnemy =
	{
		new List<GameObject>(),
		new List<GameObject>(),
		new List<GameObject>(),
	};

	/// <summary>
	/// While false, an exhausted size grows instead of returning null.
	/// </summary>
	private bool lockPoolSize;
	/// <summary>
	/// A single cursor shared by all sizes; the modulo in GetPooledObject keeps it inside whichever
	/// list is searched.
	/// </summary>
	private int currentIndex;

	private int pooledAmount = 8;

	private List<GameObject> enemyObjects;

	void Awake()
	{   
        enemysPoolInstance = this;

        //===注意顺序
        enemyObjects = new List<GameObject>();
        // The S, M, L order makes enemyObjects[size] the prefab for pooledEnemy[size]; changing it
        // would make growth add the wrong enemy to a list.
        enemyObjects.Add(enemySPrefab);
        enemyObjects.Add(enemyMPrefab);
        enemyObjects.Add(enemyLPrefab);
        //===注意顺序
		
		for (int i=0; i<pooledAmount; i++) 
		{
			//enemy_s
			GameObject obj = Instantiate(enemySPrefab);
			obj.transform.SetParent (transform);
            obj.SetActive(false);
			pooledEnemy [0].Add (obj);
			//enemy_m
			if (i < 5) 
			{
				obj = Instantiate(enemyMPrefab);
				obj.transform.SetParent (transform);
                obj.SetActive(false);
				pooledEnemy [1].Add (obj);
			}
			//enemy_l
			if (i < 3) 
			{
				obj = Instantiate(enemyLPrefab);
				obj.transform.SetParent (transform);
                obj.SetActive(false);
				pooledEnemy [2].Add (obj);
			}
		}
	}

    public GameObject GetPooledObject(int enemySize)
    {
        for (int i = 0; i < pooledEnemy[enemySize].Count; i++)
        {
            // Scans from the cursor and wraps. With 8 entries, cursor 6 and entries 6 and 7
            // active, index 0 is returned and the cursor becomes 1.
            int index = (currentIndex + i) % pooledEnemy[enemySize].Count;
            if (!pooledEnemy[enemySize][index].activeInHierarchy)
            {
                currentIndex = (index + 1) % pooledEnemy[enemySize].Count;

                return pooledEnemy[enemySize][index];
            }
        }

        // 队列里没有备用的，并且也不是固定大小的情况下，需要实例化一个加入队列，并返回给调用者
        if (!lockPoolSize)
        {
            // Unlike the prewarmed copies, a grown object is not deactivated, so it keeps the
            // prefab's active state. An enemySize outside 0 to 2 throws.
            GameObject obj = Instantiate(enemyObjects[enemySize]);
            obj.transform.SetParent(transform);
            pooledEnemy[enemySize].Add(obj);
            return obj;
        }

        return null;
    }

	public void clear()
	{
		for( int j=0; j<3; ++j )
		{
			for(int i=0; i<pooledEnemy [j].Count; i++ )
			{
				if( pooledEnemy[j][i].activeInHierarchy )
				{
                    pooledEnemy [j] [i].GetComponent<EnemyObject> ().Remove ();
				}
			}
		}

		// Runs after every Remove call, and ScriptsMgr is looked up by name each time.
		GameObject.Find ("ScriptsMgr").GetComponent<MyGame>().SetEnemyKilled (true, 2);
		GameObject.Find ("ScriptsMgr").GetComponent<MyGame> ().SetEnemyNumKilled (0f, true);
	}

    public void hideNum()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; i++)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                    pooledEnemy[j][i].GetComponent<EnemyObject>().HideEnemyNum();
                }
            }
        }
    }

    public void boomClear()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; i++)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                    pooledEnemy[j][i].GetComponent<EnemyObject>().BoomRemove();
                }
            }
        }
    }

    public void ice()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; i++)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                    pooledEnemy[j][i].GetComponent<EnemyObject>().Ice();
                }
            }
        }
    }

    public void releaseIce()
    {
        for (int j = 0; j < 3; ++j)
        {
            for (int i = 0; i < pooledEnemy[j].Count; i++)
            {
                if (pooledEnemy[j][i].activeInHierarchy)
                {
                    pooledEnemy[j][i].GetComponent<EnemyObject>().ReleaseIce();
                }
            }
        }
    }

}
