/*
 * Supplies particle effects from a static Instance. Five pooled kinds, indexed 0 boom, 1 hit, 2
 * coins, 3 smoke and 4 fire, are prewarmed five each in Start. GetPooledObject moves an inactive
 * one to the requested spot and scales its "Particle System" child by kind and enemy size, growing
 * the pool when none is free. The other effects are single scene objects toggled by paired show
 * and Release methods, and clear turns off every pooled effect and releases most of the singles.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticlePool : MonoBehaviour
{
    /// <summary>
    /// Set through SetCoinsExtra and read only when a coin effect is fetched, so coins already
    /// playing keep their scale.
    /// </summary>
    private bool isCoinExtra = false;

    private static ParticlePool particlePoolInstance;
    public static ParticlePool Instance
    {
        get { return particlePoolInstance; }
    }

    public GameObject particleBoomObj;
    public GameObject particleHitObj;
    public GameObject particleCoins;
    public GameObject particleSmoke;
    public GameObject particleFire;
    public GameObject particleShield;
    public GameObject particleBoom;
    public GameObject particleIce;
    public GameObject particleDouble;
    public GameObject particleMad;
    public GameObject particleObtain;
    public GameObject particleScale;
    public GameObject particleSatellite;
    public GameObject particleSlow;

    /// <summary>
    /// While false, GetPooledObject instantiates a new effect instead of returning null.
    /// </summary>
    private bool lockPoolSize;
    /// <summary>
    /// One cursor shared by all five kinds.
    /// </summary>
    private int currentIndex;

    private List<GameObject>[] pooledObjects = 
	{
  		new List<GameObject>(),
  		new List<GameObject>(),
  		new List<GameObject>(),
		new List<GameObject>(),
        new List<GameObject>(),
	};
    private int pooledAmount = 5;

    private List<GameObject> particleObjects;

    void Awake()
    {
        // Instance exists from Awake, but the pools and particleObjects are only built in Start,
        // so GetPooledObject relies on Start having run.
        particlePoolInstance = this;
    }

    void Start()
    {
        particleObjects = new List<GameObject>();
        // The order must match the pooledObjects indices, since growth instantiates
        // particleObjects[particleType].
        particleObjects.Add(particleBoomObj);
        particleObjects.Add(particleHitObj);
        particleObjects.Add(particleCoins);
        particleObjects.Add(particleSmoke);
        particleObjects.Add(particleFire);

        for (int i = 0; i < pooledAmount; i++)
        {
            //particle_boom
            GameObject obj = Instantiate(particleBoomObj);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledObjects[0].Add(obj);

            //particle_hit
            obj = Instantiate(particleHitObj);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledObjects[1].Add(obj);

            //particle_coin
            obj = Instantiate(particleCoins);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledObjects[2].Add(obj);

            //particle_smoke
            obj = Instantiate(particleSmoke);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledObjects[3].Add(obj);

            //particle_fire
            obj = Instantiate(particleFire);
            obj.transform.SetParent(transform);
            obj.SetActive(false);
            pooledObjects[4].Add(obj);
        }

        // Puts the Obtain effect 0.17 units right of the screen's right border while keeping its y
        // and z; this reads UtilsCtrl's screenEdge, which must already be set.
        particleObtain.transform.position = new Vector3(UtilsCtrl.Instance.screenEdge.rightBorder + 0.17f, particleObtain.transform.position.y, particleObtain.transform.position.z);
    }

    public GameObject GetPooledObject(Vector3 pos, int particleType, int enemySize = -1)
    {
        for (int i = 0; i < pooledObjects[particleType].Count; i++)
        {
            int index = (currentIndex + i) % pooledObjects[particleType].Count;
            if (!pooledObjects[particleType][index].activeInHierarchy)
            {
                currentIndex = (index + 1) % pooledObjects[particleType].Count;
                // Position and scale are reset on each reuse, so the previous use's values do not
                // carry over.
                pooledObjects[particleType][index].transform.position = pos;
                pooledObjects[particleType][index].transform.Find("Particle System").transform.localScale = GetScale(particleType, enemySize);
                return pooledObjects[particleType][index];
            }
        }

        // 队列里没有备用的，并且也不是固定大小的情况下，需要实例化一个加入队列，并返回给调用者
        if (!lockPoolSize)
        {
            GameObject obj = Instantiate(particleObjects[particleType]);
            obj.transform.SetParent(transform);
            obj.transform.position = pos;
            // Every effect prefab needs a child named "Particle System", or this line throws.
            obj.transform.Find("Particle System").transform.localScale = GetScale(particleType, enemySize);
            pooledObjects[particleType].Add(obj);

            return obj;
        }

        return null;
    }

	public void clear()
	{
		// The 5 matches the number of pooled kinds.
		for( int j = 0; j < 5; ++j)
		{
			for(int i=0; i < pooledObjects[j].Count; i++ )
			{
				if( pooledObjects[j][i].activeInHierarchy )
				{
					pooledObjects[j][i].SetActive(false);
				}
			}
		}
        // Then hides the single effects; Boom and Obtain have no Release call here and stay as
        // they are.
        ReleaseIce();
        ReleaseMad();
        ReleaseDouble();
        ReleaseShield();
        ReleaseScale();
        ReleaseSatellite();
        ReleaseSlow();
	}

    Vector3 GetScale(int particleType, int enemySize)
    {
        if (particleType == 0)
        {
            // Boom grows 0.1 per size step: size 0 gives 0.1 and size 2 gives 0.3.
            return new Vector3(0.1f, 0.1f, 0.1f) + new Vector3(0.1f, 0.1f, 0.1f) * enemySize;
        }
        else if (particleType == 1)
        {
            // Hit grows more slowly: size 2 gives 0.1 + 0.04 = 0.14.
            return new Vector3(0.1f, 0.1f, 0.1f) + new Vector3(0.02f, 0.02f, 0.02f) * enemySize;
        }
        
        else if (particleType == 2)
        {
            // The default size -1 gives 0.2, or 0.3 with isCoinExtra. Any other size gives 0.1, or
            // 0.2 with it, whatever its value.
            if (enemySize == -1)
            {
                if (isCoinExtra)
                {
                    return new Vector3(0.3f, 0.3f, 0.3f);
                }
                else
                {
                    return new Vector3(0.2f, 0.2f, 0.2f);
                }
            }
            else
            {
                if (isCoinExtra)
                {
                    return new Vector3(0.2f, 0.2f, 0.2f);
                }
                else
                {
                    return new Vector3(0.1f, 0.1f, 0.1f);
                }
            }
        }
        else if (particleType == 3)
        {
            // Smoke starts larger: size 1 gives 0.8.
            return new Vector3(0.6f, 0.6f, 0.6f) + new Vector3(0.2f, 0.2f, 0.2f) * enemySize;
    
        }
         else if(particleType == 4)
        {
            return new Vector3(1, 1, 1);
        }
        // Fire and any other kind use full scale.
        return new Vector3(1, 1, 1);
    }

    public void Boom()
    {
        // The sound plays only when the effect switches on, so calls while it is playing neither
        // replay the sound nor restart the effect.
        if (!particleBoom.activeInHierarchy)
        {
            AudioCtrl.Instance.PlaySfx(AudioType.BOOMXL);
            particleBoom.SetActive(true);
        }
    }

    public void Ice()
    {
        if (!particleIce.activeInHierarchy)
        {
            particleIce.SetActive(true);
        }
    }

    public void ReleaseIce()
    {
        particleIce.SetActive(false);
    }

    public void Double()
    {
        if (!particleDouble.activeInHierarchy)
        {
            particleDouble.SetActive(true);
        }
    }

    public void ReleaseDouble()
    {
        particleDouble.SetActive(false);
    }

    public void Mad()
    {
        if (!particleMad.activeInHierarchy)
        {
            particleMad.SetActive(true);
        }
    }

    public void ReleaseMad()
    {
        particleMad.SetActive(false);
    }

    public void Shield(Vector3 pos)
    {
        if (!particleShield.activeInHierarchy)
        {
            particleShield.SetActive(true);
        }
        // Unlike Scale, Satellite and Slow, the shield is moved on every call, even when already
        // active, so repeated calls keep it at the latest pos.
        particleShield.transform.position = pos;
    }

    public void ReleaseShield()
    {
        particleShield.SetActive(false);
    }

    public void SetCoinsExtra(bool extra)
    {
        isCoinExtra = extra;
    }

    public void Obtain()
    {
        if (!particleObtain.activeInHierarchy)
        {
            particleObtain.SetActive(true);
        }
    }

    public void Scale(Vector3 pos)
    {
        if (!particleScale.activeInHierarchy)
        {
            // The position is set only on activation; later calls while active leave it in place.
            particleScale.transform.position = pos;
            particleScale.SetActive(true);
        }
    }

    public void ReleaseScale()
    {
        particleScale.SetActive(false);
    }

    public void Satellite(Vector3 pos)
    {
        if (!particleSatellite.activeInHierarchy)
        {
            particleSatellite.transform.position = pos;
            particleSatellite.SetActive(true);
        }
    }

    public void ReleaseSatellite()
    {
        particleSatellite.SetActive(false);
    }

    public void Slow(Vector3 pos)
    {
        if (!particleSlow.activeInHierarchy)
        {
            particleSlow.transform.position = pos;
            particleSlow.SetActive(true);
        }
    }

    public void ReleaseSlow()
    {
        particleSlow.SetActive(false);
    }

}
