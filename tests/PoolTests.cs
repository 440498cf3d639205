/*
 * Checks the object pools of a launched game. EnemysPool, PropPool and ParticlePool hand out
 * inactive objects, grow once all are in use, scale particle effects by their arguments and hide
 * their objects on clear. The last test drives the boss buff bar and the animation-event handlers
 * that turn pooled effects and panels inactive again.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PoolTests : GameTest
{
    [Fact]
    public void EnemysPoolHandsOutRoundRobinGrowsAndClears()
    {
        Launch();
        EnemysPool pool = EnemysPool.Instance;
        // GetPooledObject returns an inactive enemy of the requested size. The test activates each
        // one, so the next call must pick a different object.
        GameObject first = pool.GetPooledObject(2);
        Assert.False(first.activeInHierarchy);
        first.SetActive(true);
        GameObject second = pool.GetPooledObject(2);
        second.SetActive(true);
        pool.GetPooledObject(2).SetActive(true);
        Assert.NotEqual(first, second);
        // With three size-2 enemies active, the fourth call returns an already active size-2
        // enemy, because the pool has grown.
        GameObject grown = pool.GetPooledObject(2);
        Assert.True(grown.activeInHierarchy);
        Assert.Equal(2, grown.GetComponent<EnemyObject>().enemySize);

        pool.hideNum();
        Assert.False(grown.GetComponent<EnemyObject>().enemyNum.activeInHierarchy);
        // boomClear hides the enemies and leaves at least one ParticleBoom under ParticlePool
        // active.
        pool.boomClear();
        Assert.False(first.activeInHierarchy);
        Assert.Contains(Engine.All(new[] { Find("ParticlePool") }), g => g.name.StartsWith("ParticleBoom") && g.activeInHierarchy);

        pool.GetPooledObject(0).SetActive(true);
        // After clear no Enemy object is active, and MyGame records a kill of type 2.
        pool.clear();
        Assert.DoesNotContain(Engine.All(new[] { Find("EnemysPool") }), g => g != Find("EnemysPool") && g.activeInHierarchy && g.name.StartsWith("Enemy"));
        MyGame game = Get<MyGame>("ScriptsMgr");
        Assert.Equal((true, 2), ((bool)GetField(game, "isEnemyKilled"), (int)GetField(game, "enemyKilledType")));
    }

    [Fact]
    public void PropAndParticlePoolsScaleAndClear()
    {
        Launch();
        GameObject prop = PropPool.Instance.GetPooledObject(3);
        prop.SetActive(true);
        Assert.NotEqual(prop, PropPool.Instance.GetPooledObject(3));
        PropPool.Instance.clear();
        Assert.False(prop.activeInHierarchy);

        ParticlePool particles = ParticlePool.Instance;
        Vector3 ScaleOf(GameObject go) => go.transform.Find("Particle System").localScale;
        // The scale follows the extra arguments. (0, 2) gives 0.3 at the requested position, and
        // (2) gives 0.2, or 0.3 after SetCoinsExtra(true). (2, 1) stays at 0.2, and (3, 1) gives
        // 0.8.
        GameObject boom = particles.GetPooledObject(new Vector3(1, 2, 0), 0, 2);
        Assert.Equal(new Vector3(0.3f, 0.3f, 0.3f), ScaleOf(boom));
        Assert.Equal(new Vector3(1, 2, 0), boom.transform.position);
        Assert.Equal(new Vector3(0.2f, 0.2f, 0.2f), ScaleOf(particles.GetPooledObject(Vector3.zero, 2)));
        particles.SetCoinsExtra(true);
        Assert.Equal(new Vector3(0.3f, 0.3f, 0.3f), ScaleOf(particles.GetPooledObject(Vector3.zero, 2)));
        Assert.Equal(new Vector3(0.2f, 0.2f, 0.2f), ScaleOf(particles.GetPooledObject(Vector3.zero, 2, 1)));
        Assert.Equal(new Vector3(0.8f, 0.8f, 0.8f), ScaleOf(particles.GetPooledObject(Vector3.zero, 3, 1)));
        // Obtain sits at x = 5 * 1080 / 1920 + 0.17 = 2.8125 + 0.17 = 2.9825, checked to three
        // decimals.
        Assert.Equal(5f * 1080 / 1920 + 0.17f, Find("ParticlePool/Obtain").transform.position.x, 3);

        boom.SetActive(true);
        // Boom plays the BOOMXL sound. clear then hides the pooled boom, Ice and Shield, but
        // leaves the Boom effect active.
        particles.Boom();
        particles.Ice();
        particles.Shield(new Vector3(0, 1, 0));
        Assert.True(Find("ScriptsMgr").GetComponents<AudioSource>()[(int)AudioType.BOOMXL].isPlaying);
        Assert.True(Active("ParticlePool/Ice"));
        particles.clear();
        Assert.False(boom.activeInHierarchy);
        Assert.False(Active("ParticlePool/Ice"));
        Assert.False(Active("ParticlePool/Shield"));
        Assert.True(Active("ParticlePool/Boom"));
    }

    [Fact]
    public void BuffAndAnimationEvents()
    {
        Launch();
        Send("Canvas/BossBuff", "Init");
        // UpdateBuff 0.5 sets the fill after a short wait. UpdateBuff 0 hides the bar, and Init
        // refills it to 1.
        Send("Canvas/BossBuff", "UpdateBuff", "0.5");
        Wait(0.1f);
        Assert.Equal(0.5f, Get<Image>("Canvas/BossBuff/Fill").fillAmount);
        Send("Canvas/BossBuff", "UpdateBuff", "0");
        Assert.False(Active("Canvas/BossBuff"));
        Send("Canvas/BossBuff", "Init");
        Wait(0.1f);
        Assert.Equal(1f, Get<Image>("Canvas/BossBuff/Fill").fillAmount);

        GameObject boom = ParticlePool.Instance.GetPooledObject(Vector3.zero, 0, 0);
        boom.SetActive(true);
        // OnBoomOver, the effect's animation event, deactivates its pooled boom.
        boom.transform.Find("Particle System").GetComponent<BoomAnimEvent>().OnBoomOver();
        Assert.False(boom.activeInHierarchy);

        ParticlePool.Instance.Obtain();
        // The Obtain effect's own animation event hides it again.
        Send("ParticlePool/Obtain", "AminFunc");
        Assert.False(Active("ParticlePool/Obtain"));

        Send("Canvas/SkinsObject", "BtnSkins");
        Wait(0.1f);
        // Skin buttons ignore taps on pixels whose alpha is below 0.2.
        Assert.Equal(0.2f, Get<Image>("Canvas/SkinsObject/Skin1").alphaHitTestMinimumThreshold);
    }
}
