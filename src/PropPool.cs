/*
 * Pools pickup props of four kinds, indexed 0 ice, 1 bomb, 2 double and 3 life, behind a static
 * Instance set in Awake. Start prewarms five inactive copies of each under the pool.
 * GetPooledObject returns an inactive one in round-robin order or, while lockPoolSize is false,
 * instantiates and keeps a new one, and clear deactivates every active prop.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropPool : MonoBehaviour
{
    private static PropPool propsPoolInstance;
    public static PropPool Instance
    {
        get { return propsPoolInstance; }
    }

    public GameObject propIcePrefab;
    public GameObject propBombPrefab;
    public GameObject propDoublePrefab;
    public GameObject propLifePrefab;

    private bool lockPoolSize;
    private int currentIndex;

    private List<GameObject>[] pooledProp = 
	{
        new List<GameObject>(),
        new List<GameObject>(),
        new List<GameObject>(),
        new List<GameObject>(),
	};

    private int pooledAmount = 5;

    private List<GameObject> propObjects;

    void Awake()
    {
        // The pools are only filled in Start, so GetPooledObject depends on Start having run.
        propsPoolInstance = this;
    }

    void Start()
    {
        propObjects = new List<GameObject>();
        // The order must match the pooledProp indices, because growth instantiates
        // propObjects[propIdx].
        propObjects.Add(propIcePrefab);
        propObjects.Add(propBombPrefab);
        propObjects.Add(propDoublePrefab);
        propObjects.Add(propLifePrefab);

        for (int i = 0; i < pooledAmount; i++)
        {
            //prop_ice
            GameObject obj = Instantiate(propIcePrefab);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledProp[0].Add(obj);
            //prop_bomb
            obj = Instantiate(propBombPrefab);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledProp[1].Add(obj);
            //prop_double
            obj = Instantiate(propDoublePrefab);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledProp[2].Add(obj);
            //prop_life
            obj = Instantiate(propLifePrefab);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledProp[3].Add(obj);
        }
    }
    public GameObject GetPooledObject(int propIdx)
    {
        for (int i = 0; i < pooledProp[propIdx].Count; i++)
        {
            // The scan starts at the cursor shared by all kinds and wraps; for example, with 5
            // entries and cursor 3 it checks 3, 4, 0, 1 and then 2.
            int index = (currentIndex + i) % pooledProp[propIdx].Count;
            if (!pooledProp[propIdx][index].activeInHierarchy)
            {
                currentIndex = (index + 1) % pooledProp[propIdx].Count;
                return pooledProp[propIdx][index];
            }
        }

        // 队列里没有备用的，并且也不是固定大小的情况下，需要实例化一个加入队列，并返回给调用者
        if (!lockPoolSize)
        {
            // The new prop is not deactivated first, so it keeps the prefab's active state. A
            // propIdx outside 0 to 3 throws.
            GameObject obj = Instantiate(propObjects[propIdx]);
            obj.transform.SetParent(transform);
            pooledProp[propIdx].Add(obj);

            return obj;
        }

        return null;
    }

    public void clear()
    {
        // Covers every kind through pooledProp.Length; props are only deactivated and stay in the
        // pool.
        for( int j=0; j<pooledProp.Length; ++j )
		{
            for (int i = 0; i < pooledProp[j].Count; i++)
            {
                if (pooledProp[j][i].activeInHierarchy)
                {
                    pooledProp[j][i].SetActive(false);
                }
            }
        }
    }
}
