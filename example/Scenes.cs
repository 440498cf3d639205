/*
 * Builds the game's two scenes as object trees and registers a builder for each index with Engine,
 * so nothing is created until a scene is loaded. Scene 0 is a single root carrying the time-server
 * address into SdkCtrl. Scene 1 creates roots for camera, background, scripts, character, boss and
 * pools, then a canvas whose children are the HUD and panels. Every component field that scripts
 * read is assigned here right after its child is created. Obj is the base step that every other
 * helper builds on, and SceneCount and CarCount size the arrays that scripts index by scene or car
 * id.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of the game: its two scenes, built as Unity would load them. Scene 0 holds the
/// start-up object (SdkCtrl and IapCtrl); scene 1 the HUD, the panels, the game objects and the
/// pools. Sprites and clips are blank placeholders. Panels that open later start inactive.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Sizes the Front objects, the skin tiles, the skin panel's sprites and the drop panel's scene
    /// sprites, so index i in each of these arrays refers to the same scene.
    /// </summary>
    public const int SceneCount = 12;
    /// <summary>
    /// Sizes the character's tanks, the car tiles, the car models and the drop panel's car sprites,
    /// so one car id picks the matching entry in each.
    /// </summary>
    public const int CarCount = 13;

    /// <summary>
    /// Scene 0's builder is a lambda so it can capture timeUrl while matching the parameterless
    /// shape that BuildGame is passed in as a method group.
    /// </summary>
    public static void Register(string timeUrl)
    {
        Engine.RegisterScene(0, () => BuildStartup(timeUrl));
        Engine.RegisterScene(1, BuildGame);
    }

    /// <summary>
    /// SdkCtrl and IapCtrl share this one root object, and timeURL is assigned right after SdkCtrl
    /// is added.
    /// </summary>
    private static void BuildStartup(string timeUrl)
    {
        GameObject go = new GameObject("SdkCtrl");
        go.AddComponent<SdkCtrl>().timeURL = timeUrl;
        go.AddComponent<IapCtrl>();
    }

    /// <summary>
    /// With no parent the object becomes a root. Deactivating it also hides its children, because
    /// activeInHierarchy is false for the whole subtree, and Host.Show lists only objects whose
    /// activeInHierarchy is true.
    /// </summary>
    private static GameObject Obj(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Labels are always created active; only the panel they sit in decides whether they are
    /// visible.
    /// </summary>
    private static Text Label(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<Text>();
    }

    private static Image Img(string name, GameObject parent, bool active = true)
    {
        return Obj(name, parent, active).AddComponent<Image>();
    }

    /// <summary>
    /// Names each sprite by prefix and index, e.g. Sprites("Scene", 3) gives Scene0, Scene1 and
    /// Scene2, so a sprite's name shows which id it belongs to.
    /// </summary>
    private static Sprite[] Sprites(string prefix, int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite(prefix + i)).ToArray();
    }

    /// <summary>
    /// A tile with a lock overlay (child 0: fill image with a progress label); tile 0 is always
    /// unlocked, so its overlay starts hidden.
    /// </summary>
    private static GameObject Tile(string name, GameObject parent, int index)
    {
        GameObject tile = Img(name, parent).gameObject;
        // Lays tiles out in a grid four columns wide, with rows going down, e.g. index 5 goes to
        // column 1, row -1, so its position is (1, -1, 0).
        tile.transform.position = new Vector3(index % 4, -(index / 4), 0);
        // The Lock overlay is the first child added, which is what makes it child 0. Any children
        // added to the tile later, such as a car's Buy object, come after it.
        Image overlay = Img("Lock", tile, index > 0);
        // Progress sits under the overlay, so hiding the lock also hides its label.
        Label("Progress", overlay.gameObject);
        return tile;
    }

    /// <summary>
    /// Pools are built before the canvas, and the fronts are created before BuildSkins, which is
    /// handed them together with the background. The drop panel and the offline panel are returned
    /// by their builders so they can be wired into UtilsCtrl and UICtrl.
    /// </summary>
    private static void BuildGame()
    {
        GameObject camera = Obj("Main Camera", null);
        camera.AddComponent<Camera>();
        camera.AddComponent<ShakeCtrl>();

        GameObject background = Obj("Background", null);
        background.AddComponent<SpriteRenderer>();
        // All fronts start inactive as children of Background.
        GameObject[] fronts = Enumerable.Range(0, SceneCount).Select(i => Obj("Front" + i, background, false)).ToArray();

        GameObject scriptsMgr = Obj("ScriptsMgr", null);
        scriptsMgr.AddComponent<MyGame>();
        // Makes one clip per AudioType name, in the order Enum.GetNames returns them, which is the
        // order of the enum's values. AudioCtrl.Awake casts each array index back to AudioType, so
        // this order is what pairs each clip with its type.
        scriptsMgr.AddComponent<AudioCtrl>().clips = Enum.GetNames(typeof(AudioType)).Select(n => new AudioClip(n)).ToArray();
        UtilsCtrl utils = scriptsMgr.AddComponent<UtilsCtrl>();

        GameObject character = Obj("Character", null);
        // One active tank child per car, in car-id order.
        character.AddComponent<Emitter>().tanks = Enumerable.Range(0, CarCount).Select(i => Obj("Tank" + i, character)).ToArray();

        GameObject boss = Obj("BossObject", null);
        // The three skills start inactive; BossCtrl.ReleaseAllSkills sets all of them inactive
        // again.
        boss.AddComponent<BossCtrl>().skills = Enumerable.Range(0, 3).Select(i => Obj("Skill" + i, boss, false)).ToArray();

        BuildPools();

        GameObject canvas = Obj("Canvas", null);
        UICtrl ui = canvas.AddComponent<UICtrl>();
        ui.coinsText = Label("Coins", canvas);
        ui.levelText = Label("Level", canvas);
        ui.scoreText = Label("Score", canvas);
        ui.killText = Label("Kills", canvas);
        GameObject lifes = Obj("Lifes", canvas);
        // Three life icons grouped under Lifes, indexed 0 to 2.
        ui.lifes = Enumerable.Range(0, 3).Select(i => Img("Life" + i, lifes).gameObject).ToArray();
        ui.btnGift = Obj("BtnGift", canvas);
        ui.btnGift.AddComponent<Button>();
        ui.btnRestore = Obj("BtnRestore", canvas);
        ui.btnRestore.AddComponent<Button>();
        // BtnRestore carries both a Button and the Gift script on the same object.
        ui.btnRestore.AddComponent<Gift>();
        // The boss buff starts hidden, and its Fill image is a child, so it is hidden along with
        // it.
        GameObject buff = Obj("BossBuff", canvas, false);
        ui.bossBuff = buff.AddComponent<Buff>();
        Img("Fill", buff);

        BuildStartObject(canvas);
        ui.skinAnimEvent = BuildSkins(canvas, background, fronts);
        BuildCars(canvas);
        BuildDaily(canvas);
        utils.commonDrop = BuildDrop(canvas);
        ui.offlineReward = BuildOffline(canvas);

        // Pause, NoAds and Feedback all start inactive and are each reachable only through their
        // own component's fields.
        GameObject pause = Obj("Pause", canvas, false);
        Pause p = pause.AddComponent<Pause>();
        p.best = Label("Best", pause);
        p.score = Label("Score", pause);
        p.bestText = Label("BestText", pause);
        p.scoreText = Label("ScoreText", pause);
        p.resumeText = Label("ResumeText", pause);

        GameObject noAds = Obj("NoAds", canvas, false);
        NoAds n = noAds.AddComponent<NoAds>();
        n.price = Label("Price", noAds);
        n.title = Label("Title", noAds);

        GameObject feedback = Obj("Feedback", canvas, false);
        Feedback f = feedback.AddComponent<Feedback>();
        f.feedbackText = Label("Title", feedback);
        f.feedbackMsg = Label("Message", feedback);
    }

    /// <summary>
    /// Each pool gets its own root object. The enemy, prop and particle prefabs are created without
    /// a parent and passed through Engine.Prefab, while the buff effects and bullets are inactive
    /// children of their pool.
    /// </summary>
    private static void BuildPools()
    {
        GameObject enemys = Obj("EnemysPool", null);
        EnemysPool enemysPool = enemys.AddComponent<EnemysPool>();
        // Sizes 0, 1 and 2 go to the S, M and L prefabs.
        enemysPool.enemySPrefab = EnemyPrefab("EnemyS", 0);
        enemysPool.enemyMPrefab = EnemyPrefab("EnemyM", 1);
        enemysPool.enemyLPrefab = EnemyPrefab("EnemyL", 2);

        GameObject props = Obj("PropPool", null);
        PropPool propPool = props.AddComponent<PropPool>();
        propPool.propIcePrefab = Engine.Prefab(new GameObject("PropIce"));
        propPool.propBombPrefab = Engine.Prefab(new GameObject("PropBomb"));
        propPool.propDoublePrefab = Engine.Prefab(new GameObject("PropDouble"));
        propPool.propLifePrefab = Engine.Prefab(new GameObject("PropLife"));

        GameObject particles = Obj("ParticlePool", null);
        ParticlePool particlePool = particles.AddComponent<ParticlePool>();
        particlePool.particleBoomObj = ParticlePrefab("ParticleBoom");
        // Looks up the child by the exact name that ParticlePrefab gives it; if that name changes,
        // Find returns null and this line throws.
        particlePool.particleBoomObj.transform.Find("Particle System").gameObject.AddComponent<BoomAnimEvent>();
        particlePool.particleHitObj = ParticlePrefab("ParticleHit");
        particlePool.particleCoins = ParticlePrefab("ParticleCoins");
        particlePool.particleSmoke = ParticlePrefab("ParticleSmoke");
        particlePool.particleFire = ParticlePrefab("ParticleFire");
        particlePool.particleShield = Obj("Shield", particles, false);
        particlePool.particleBoom = Obj("Boom", particles, false);
        particlePool.particleIce = Obj("Ice", particles, false);
        particlePool.particleDouble = Obj("Double", particles, false);
        particlePool.particleMad = Obj("Mad", particles, false);
        particlePool.particleObtain = Obj("Obtain", particles, false);
        particlePool.particleObtain.AddComponent<ObtainAnimEvent>();
        particlePool.particleScale = Obj("Scale", particles, false);
        particlePool.particleSatellite = Obj("Satellite", particles, false);
        particlePool.particleSlow = Obj("Slow", particles, false);

        GameObject bullets = Obj("BulletsPool", null);
        bullets.AddComponent<BulletsPool>();
        // Five bullets start inactive as the pool's children; BulletsPool.clear walks these
        // children and deactivates any that are active.
        for (int i = 0; i < 5; i++) Obj("Bullet" + i, bullets, false);
    }

    private static GameObject EnemyPrefab(string name, int size)
    {
        GameObject enemy = Engine.Prefab(new GameObject(name));
        EnemyObject e = enemy.AddComponent<EnemyObject>();
        e.enemySize = size;
        // Num stays active under the enemy and gets a Text component for the number shown on it.
        e.enemyNum = Obj("Num", enemy);
        e.enemyNum.AddComponent<Text>();
        return enemy;
    }

    private static GameObject ParticlePrefab(string name)
    {
        GameObject particle = Engine.Prefab(new GameObject(name));
        Obj("Particle System", particle);
        return particle;
    }

    /// <summary>
    /// StartObject stays active with its Animator. Its OverPanel holds three inactive sub-panels,
    /// Revive, Over and Chest, which are stored in OverPanel's pauseObj, overObj and chestObj.
    /// </summary>
    private static void BuildStartObject(GameObject canvas)
    {
        GameObject start = Obj("StartObject", canvas);
        start.AddComponent<Animator>();
        start.AddComponent<StartAminEvent>();

        GameObject overPanel = Obj("OverPanel", start);
        OverPanel panel = overPanel.AddComponent<OverPanel>();

        // Revive is the object stored as the panel's pauseObj.
        GameObject revive = panel.pauseObj = Obj("Revive", overPanel, false);
        Revive r = revive.AddComponent<Revive>();
        r.progress = Img("Progress", revive);
        r.noThanks1 = Label("NoThanksText", revive);
        r.reviveText1 = Label("ReviveText", revive);
        r.continueText = Label("ContinueText", revive);
        r.reviveTime = Label("Time", revive);
        r.btnNoThanks = Obj("BtnNoThanks", revive);
        r.btnNoThanks.AddComponent<Button>();

        GameObject over = panel.overObj = Obj("Over", overPanel, false);
        Over o = over.AddComponent<Over>();
        o.scoreText = Label("ScoreText", over);
        o.restartText = Label("RestartText", over);
        o.doubleCoins = Obj("DoubleCoins", over);
        o.gameCoins = Label("GameCoins", over);
        // DoubleText and CoinsText are nested under DoubleCoins, so hiding doubleCoins hides both;
        // HighestText and HighestScore sit under DoubleScores in the same way.
        o.doubleText = Label("DoubleText", o.doubleCoins);
        o.coinsText = Label("CoinsText", o.doubleCoins);
        o.doubleScores = Obj("DoubleScores", over);
        o.highestText = Label("HighestText", o.doubleScores);
        o.highestScore = Label("HighestScore", o.doubleScores);

        GameObject chest = panel.chestObj = Obj("Chest", overPanel, false);
        Chest c = chest.AddComponent<Chest>();
        c.btnSkip = Obj("BtnSkip", chest);
        c.btnOpen = Obj("BtnOpen", chest);
        c.effectOpen = Obj("EffectOpen", chest, false);
        c.chestProp = Obj("ChestProp", chest);
        c.chestProp.AddComponent<Animator>();
        // ChestOpen gets a reference to the Chest object that holds it.
        c.chestProp.AddComponent<ChestOpen>().parentNode = chest;
        c.openText = Label("OpenText", c.btnOpen);
        c.skipText = Label("SkipText", c.btnSkip);
        c.title = Label("Title", chest);

        GameObject settings = Obj("Settings", start);
        settings.AddComponent<Animator>();
        SettingAnimEvent s = settings.AddComponent<SettingAnimEvent>();
        s.sound = Img("Sound", settings).gameObject;
        // The two sprites are kept on SettingAnimEvent for the Sound image; nothing is assigned to
        // the image itself here.
        s.soundSprite = new Sprite("SoundOn");
        s.soundOffSprite = new Sprite("SoundOff");
        // Vibrate is not stored in any field, so it can only be reached by its object path.
        Img("Vibrate", settings);

        GameObject upgrade = Obj("UpgradeObject", start);
        upgrade.AddComponent<Animator>();
        upgrade.AddComponent<UpgradeAnimEvent>();

        GameObject mode = Obj("Mode", start);
        Mode m = mode.AddComponent<Mode>();
        // The Mode object serves as its own button.
        m.btnMode = mode;
        m.modeText = Label("ModeText", mode);

        Obj("Rank", start).AddComponent<RankList>();

        GameObject localAds = Obj("LocalAds", start);
        // The ad list holds a single ad image.
        localAds.AddComponent<LocalAds>().adList = new[] { Img("Ad0", localAds).gameObject };
    }

    private static SkinAnimEvent BuildSkins(GameObject canvas, GameObject background, GameObject[] fronts)
    {
        // The whole skins panel starts inactive; its tiles stay active under it, so they appear as
        // soon as the panel does.
        GameObject skins = Obj("SkinsObject", canvas, false);
        skins.AddComponent<Animator>();
        SkinAnimEvent s = skins.AddComponent<SkinAnimEvent>();
        s.background = background;
        s.fronts = fronts;
        s.sprite = Sprites("Scene", SceneCount);
        s.skins = Enumerable.Range(0, SceneCount).Select(i => Tile("Skin" + i, skins, i)).ToArray();
        // Each skin tile gets its own SkinAlpha.
        foreach (GameObject tile in s.skins) tile.AddComponent<SkinAlpha>();
        s.selected = Obj("Selected", skins);
        s.unlockDesc = Label("UnlockDesc", skins);
        s.tips = Label("Tips", skins);
        s.title = Label("Title", skins);
        return s;
    }

    private static void BuildCars(GameObject canvas)
    {
        GameObject cars = Obj("CarList", canvas, false);
        cars.AddComponent<Animator>();
        CarList c = cars.AddComponent<CarList>();
        c.price1 = Label("Price1", cars);
        c.price2 = Label("Price2", cars);
        c.price3 = Label("Price3", cars);
        c.cars = Enumerable.Range(0, CarCount).Select(i => Tile("Car" + i, cars, i)).ToArray();
        // With CarCount 13, cars 10, 11 and 12 get a Buy child. It is added after Lock, so Lock
        // stays child 0.
        for (int i = 10; i < CarCount; i++) Obj("Buy", c.cars[i]);
        GameObject models = Obj("Models", cars);
        // Models are kept in a separate container from the tiles, one per car id.
        c.carsModel = Enumerable.Range(0, CarCount).Select(i => Obj("Model" + i, models)).ToArray();
        c.selected = Obj("Selected", cars);
        c.unlockDesc = Label("UnlockDesc", cars);
        c.shapeText = Label("ShapeText", cars);
        c.goldText = Label("GoldText", cars);
        c.shapeProgress = Img("ShapeProgress", cars);
        c.goldProgress = Img("GoldProgress", cars);
        c.tips = Label("Tips", cars);
        c.title = Label("Title", cars);
    }

    private static void BuildDaily(GameObject canvas)
    {
        // Seven day entries, each carrying an Image, a Text child, an Icon child and a Button.
        GameObject daily = Obj("DailyReward", canvas, false);
        daily.AddComponent<Animator>();
        DailyReward d = daily.AddComponent<DailyReward>();
        d.orginSprite = new Sprite("Day");
        d.signSprite = new Sprite("DaySign");
        // Five reward sprites, named Reward0 to Reward4.
        d.rewardSprites = Sprites("Reward", 5);
        d.dailyText = Label("Title", daily);
        d.dailyRewards = Enumerable.Range(0, 7).Select(i =>
        {
            GameObject day = Obj("Day" + i, daily);
            day.AddComponent<Image>();
            Label("Text", day);
            Img("Icon", day);
            Button b = day.AddComponent<Button>();
            // Each day starts not interactable, so Host.Show prints it as "[button off]".
            b.interactable = false;
            return b;
        }).ToArray();
    }

    /// <summary>
    /// The drop panel holds one sprite per scene id and per car id, plus the gold sprite, so a drop
    /// of any type has an image to show.
    /// </summary>
    private static CommonDrop BuildDrop(GameObject canvas)
    {
        GameObject drop = Obj("CommonDrop", canvas, false);
        CommonDrop d = drop.AddComponent<CommonDrop>();
        d.dropImage = Img("DropImage", drop);
        d.dropCount = Label("DropCount", drop);
        d.dropText = Label("Title", drop);
        d.collectText = Label("CollectText", drop);
        d.doubleObj = Obj("Double", drop);
        d.doubleCoins = Label("DoubleCoins", d.doubleObj);
        d.doubleText = Label("DoubleText", d.doubleObj);
        d.coinsText = Label("CoinsText", d.doubleObj);
        d.upgradeProp = Obj("Upgrade", drop);
        d.lvDescText = Label("LvDesc", d.upgradeProp);
        d.currLvText = Label("CurrLv", d.upgradeProp);
        d.descText = Label("Desc", d.upgradeProp);
        d.currValueText = Label("CurrValue", d.upgradeProp);
        d.addValueText = Label("AddValue", d.upgradeProp);
        d.scenes = Sprites("Scene", SceneCount);
        d.cars = Sprites("Car", CarCount);
        d.gold = new Sprite("Gold");
        // The four upgrade sprites follow the order of the ids DataCtrl.SetUpgradeLv takes: 0 fire
        // speed, 1 fire power, 2 coins, 3 offline coins.
        d.upgradeLvs = new[] { new Sprite("Speed"), new Sprite("Power"), new Sprite("CoinsBonus"), new Sprite("OfflineBonus") };
        return d;
    }

    private static OfflineReward BuildOffline(GameObject canvas)
    {
        // Starts inactive, and every label is a direct child of the panel.
        GameObject offline = Obj("OfflineReward", canvas, false);
        OfflineReward o = offline.AddComponent<OfflineReward>();
        o.offlineText = Label("Title", offline);
        o.offlineTips = Label("Tips", offline);
        o.offlineCoin = Label("Coins", offline);
        o.collectText = Label("CollectText", offline);
        o.doubleCoins = Label("DoubleCoins", offline);
        o.doubleText = Label("DoubleText", offline);
        o.coinsText = Label("CoinsText", offline);
        return o;
    }
}
