/*
 * Register gives SceneManager one builder per build index. Index 0 makes a single Menu object
 * carrying mainMenu, and index 1 runs BuildLevel, so no scene object exists until that index is
 * loaded. BuildLevel creates the hero first, because nearly every later script is given the hero
 * object or its transform. It then adds the camera as the hero's child, the interface objects, the
 * ground and wall, the zones and rewards left of the start, the enemies to the right and the
 * backgrounds. Make, Box, Clip, Art and Set do the repeated placing, collider, sound, sprite and
 * private-field work. Copy templates are marked isPrefab, and the rewards, their texts and the
 * queen are built first and then switched off.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, as Unity's scene files would: the objects, their
/// components and every field the scripts read. Art is blank: placeholder sprites and silent clips.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used twice: as the layer number of every enemy object and, shifted, as the hero's enemy
    /// mask, 1 &lt;&lt; 8 = 256, so both follow this one constant.
    /// </summary>
    public const int EnemyLayer = 8;

    /// <summary>
    /// Only delegates are stored, so a scene's objects are built afresh each time its index is
    /// loaded; Program loads index 0 first.
    /// </summary>
    public static void Register()
    {
        SceneManager.AddScene(0, () => new GameObject("Menu").AddComponent<mainMenu>());
        SceneManager.AddScene(1, BuildLevel);
    }

    /// <summary>Sets a serialized field, private ones included, as the Inspector does.</summary>
    static void Set(object target, string field, object value)
        => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Makes a mono clip at 44100 samples a second, so its length comes out as the seconds given:
    /// 0.5 s gives 22050 samples and 120 s gives 5292000; the cast drops any fraction of a sample.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 0.5f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    /// <summary>
    /// Width and height are in world units, one unit square by default; the sky's sprite, for
    /// example, is 20 by 10.
    /// </summary>
    static Sprite Art(string name, float width = 1f, float height = 1f) => new Sprite(name, new Vector2(width, height));

    /// <summary>
    /// x and y are local, so under a parent they are offsets from it; with no parent the
    /// null-conditional leaves the object at the root and they are world positions. z is always 0.
    /// </summary>
    static GameObject Make(string name, float x, float y, GameObject parent = null)
    {
        var o = new GameObject(name);
        o.transform.parent = parent?.transform;
        o.transform.localPosition = new Vector3(x, y, 0);
        return o;
    }

    /// <summary>
    /// offsetY moves the box centre up from the object's origin: the hero's body, 1.262634 high at
    /// offset 0.6936833, spans y 0.0624 to 1.325 above its feet.
    /// </summary>
    static BoxCollider2D Box(GameObject o, float width, float height, bool trigger, float offsetY = 0f)
    {
        var box = o.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Each object is created before any script field points at it, which is why the hero comes
    /// first and the queen is switched off only after the bee template and hive hold her.
    /// </summary>
    static void BuildLevel()
    {
        var hero = Make("HeroKnight", 0, 0);
        // Program's Status finds the hero by this tag.
        hero.tag = "Player";
        hero.AddComponent<Rigidbody2D>();
        // The solid body box is kept so it can be handed to HeroKnight as characterCollider below.
        var body = Box(hero, 0.5f, 1.262634f, false, 0.6936833f);
        hero.AddComponent<Animator>();
        hero.AddComponent<SpriteRenderer>().sprite = Art("knight", 1f, 1.3f);
        var heroSound = hero.AddComponent<AudioSource>();
        var knight = hero.AddComponent<HeroKnight>();
        var health = hero.AddComponent<HealthSystem>();
        hero.AddComponent<PlayerGroundCheck>();
        // The ground sensor's centre is 0.05 above the hero's origin, so its 0.1-high trigger
        // reaches from 0 to 0.1 relative to the hero.
        Box(Make("GroundSensor", 0, 0.05f, hero), 0.4f, 0.1f, true).gameObject.AddComponent<Sensor_HeroKnight>();
        // Four wall sensors, a pair on each side at x ±0.35 and heights 1 and 0.35, each a child
        // with its own trigger box.
        foreach (var (name, x, y) in new[] { ("WallSensor_R1", 0.35f, 1f), ("WallSensor_R2", 0.35f, 0.35f), ("WallSensor_L1", -0.35f, 1f), ("WallSensor_L2", -0.35f, 0.35f) })
            Box(Make(name, x, y, hero), 0.1f, 0.3f, true).gameObject.AddComponent<Sensor_HeroKnight>();
        knight.attackCollider = Make("AttackPoint", 0.8f, 0.7f, hero).transform;
        knight.characterCollider = body;
        knight.enemyLayer = 1 << EnemyLayer;
        // Marked as a prefab so it is a template to be copied, not an object in play.
        var dust = new GameObject("SlideDust") { isPrefab = true };
        dust.AddComponent<SpriteRenderer>().sprite = Art("dust");
        dust.AddComponent<DestroyEvent_HeroKnight>();
        // Set is used for fields HeroKnight keeps private; the name must match a field exactly, or
        // GetField returns null and the SetValue call throws.
        Set(knight, "m_slideDust", dust);
        Set(knight, "soundFXObject", heroSound);
        Set(knight, "walkSound", Clip("walk"));
        Set(knight, "swordSound", new[] { Clip("sword 1"), Clip("sword 2"), Clip("sword 3") });
        Set(knight, "jumpSound", Clip("jump"));
        Set(knight, "landSound", Clip("land"));
        Set(knight, "dieSound", Clip("die"));

        // Parented to the hero so it moves with it; the position is set again because Make always
        // gives z 0, and the camera sits at z -10.
        var camera = Make("Main Camera", 0, 1, hero);
        camera.transform.localPosition = new Vector3(0, 1, -10);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var music = camera.AddComponent<BackgroundMusicController>();
        music.backgroundMusic = camera.AddComponent<AudioSource>();
        // Three 120-second tracks; only the first is put on the source and started here.
        music.musicClips = new[] { Clip("level music", 120), Clip("dark room music", 120), Clip("forest music", 120) };
        music.backgroundMusic.clip = music.musicClips[0];
        music.backgroundMusic.loop = true;
        music.backgroundMusic.Play(); // the scene's Play On Awake

        var bar = Make("HealthBar", 0, 0);
        health.healthBar = bar.AddComponent<HealthBar>();
        health.healthBar.slider = bar.AddComponent<Slider>();
        var effect = new GameObject("SoundEffect") { isPrefab = true };
        // The template's AudioSource, not the template object, is what goes into
        // SoundEffectManager's private field.
        Set(Make("SoundEffects", 0, 0).AddComponent<SoundEffectManager>(), "soundFXObject", effect.AddComponent<AudioSource>());

        // Centred at x 65 and 200 wide, the ground runs from x -35 to 165; with its centre at y
        // -0.5 and height 1, its top is y 0, where everything stands.
        var grass = Make("Grass", 65, -0.5f);
        grass.tag = "Ground";
        Box(grass, 200, 1, false);
        // The wall, 1 wide at x 160.5 and 10 high centred at y 5, fills x 160 to 161 and y 0 to
        // 10, inside the ground's right end.
        Box(Make("Wall", 160.5f, 5), 1, 10, false);

        // Near the start, to the left: chest, spike and the two zone doors.
        var chest = Make("Chest", -3, 0);
        // Offset 0.5 lifts the one-unit trigger to sit on the ground, from y 0 to 1.
        Box(chest, 1, 1, true, 0.5f);
        chest.AddComponent<SpriteRenderer>();
        var chestScript = chest.AddComponent<chest_script>();
        chestScript.openChestSound = Clip("open chest");
        chestScript.closedChest = Art("closed chest");
        chestScript.openChest = Art("open chest");
        // The ring and its text start inactive; the ring is reachable only as the chest's reward.
        var ring = Make("BoarRing", -3, 1.5f);
        var boarRing = ring.AddComponent<boar_ring>();
        boarRing.playerObject = hero;
        boarRing.playertext = TextObject("RewardText", -3, 2.5f);
        ring.SetActive(false);
        chestScript.reward = ring;

        // The spike's trigger is half a unit high, from y 0 to 0.5, seven units left of the start.
        Box(Make("Spike", -7, 0), 1, 0.5f, true, 0.25f).gameObject.AddComponent<spike>().playerObject = hero;

        // Both doors are thin triggers 3 high, at x -11 and -15; the room cover sprite sits
        // further left at x -20.
        var room = Make("DarkRoom", -11, 0);
        Box(room, 0.5f, 3, true, 1.5f);
        var roomLight = room.AddComponent<RoomLightController>();
        roomLight.targetSprite = Make("RoomCover", -20, 1.5f).AddComponent<SpriteRenderer>();
        roomLight.globalLight = Make("GlobalLight", 0, 0).AddComponent<Light2D>();
        roomLight.globalLight.intensity = 0.7f;
        roomLight.cameraObject = camera;
        var forest = Make("ForestEntrance", -15, 0);
        Box(forest, 0.5f, 3, true, 1.5f);
        forest.AddComponent<forestEntrance>().cameraObject = camera;

        // Enemies to the right, each out of the others' chase range.
        var blood = new GameObject("Blood") { isPrefab = true };
        blood.AddComponent<SpriteRenderer>();
        // Eight blood sprites: the zeroed ints only set the count, and the lambda ignores them.
        blood.AddComponent<bloodScript>().bloodSprite = Array.ConvertAll(new int[8], i => Art("blood"));
        var pool = new GameObject("BloodPool") { isPrefab = true };
        pool.AddComponent<SpriteRenderer>().sprite = Art("blood pool");

        // Gives an enemy what every kind shares and returns its health script; it reads the blood
        // and pool templates and the hero from the enclosing method.
        EnemyHealthSystem Enemy(GameObject o)
        {
            o.tag = "Enemy";
            o.layer = EnemyLayer;
            Box(o, 1, 1, true, 0.5f);
            o.AddComponent<SpriteRenderer>().sprite = Art(o.name);
            o.AddComponent<Animator>();
            o.AddComponent<AudioSource>();
            var enemyHealth = o.AddComponent<EnemyHealthSystem>();
            enemyHealth.bloodEffect = blood;
            Set(enemyHealth, "takeHitSound", Clip(o.name + " hurt"));
            Set(enemyHealth, "deadSound", Clip(o.name + " dead"));
            Set(enemyHealth, "hero", hero);
            o.AddComponent<poollOfBlood>().bloodPrefabs = new[] { pool };
            return enemyHealth;
        }

        // Patrol points lie 3 units either side of the start: the boar at 25 patrols 22 to 28, and
        // the king boar at 60 patrols 57 to 63.
        boarAi Boar(string name, float x)
        {
            var o = Make(name, x, 0);
            Enemy(o);
            var ai = o.AddComponent<boarAi>();
            ai.pointA = Make(name + "PointA", x - 3, 0).transform;
            ai.pointB = Make(name + "PointB", x + 3, 0).transform;
            ai.player = hero.transform;
            ai.playerObject = hero;
            ai.animator = o.GetComponent<Animator>();
            ai.boarSounds = new[] { Clip(name + " grunt") };
            ai.hitSound = Clip(name + " bite");
            Set(ai, "soundFXObject", o.GetComponent<AudioSource>());
            return ai;
        }

        Boar("Boar", 25);
        var kingRing = Make("KingRing", 60, 1.5f);
        kingRing.AddComponent<kingRing>().playerObject = hero;
        kingRing.SetActive(false);
        // The king boar carries both boarAi and KingBoar; its ring, built at the same x, starts
        // inactive and is passed only to KingBoar.
        Boar("KingBoar", 60).gameObject.AddComponent<KingBoar>().ring = kingRing;

        var skeleton = Make("Skeleton", 95, 0);
        // Only the skeleton sets DeadAnimation here; the other enemies keep the default.
        Enemy(skeleton).DeadAnimation = true;
        var skeletonAi = skeleton.AddComponent<SkeletonAi>();
        skeletonAi.pointA = Make("SkeletonPointA", 92, 0).transform;
        skeletonAi.pointB = Make("SkeletonPointB", 98, 0).transform;
        skeletonAi.player = hero.transform;
        skeletonAi.playerObject = hero;
        skeletonAi.animator = skeleton.GetComponent<Animator>();
        skeletonAi.boarSounds = new[] { Clip("skeleton rattle") };
        skeletonAi.hitSound = new[] { Clip("skeleton hit 1"), Clip("skeleton hit 2") };
        skeletonAi.shieldHitSound = Clip("shield");
        Set(skeletonAi, "soundFXObject", skeleton.GetComponent<AudioSource>());
        // The health point template reaches the skeleton only through its private SKPrefabs field.
        var healthPoint = new GameObject("HealthPoint") { isPrefab = true };
        healthPoint.AddComponent<SpriteRenderer>().sprite = Art("health point");
        healthPoint.AddComponent<healtPoint>().playerObject = hero;
        Set(skeletonAi, "SKPrefabs", healthPoint);

        var queen = Make("QueenBee", 130, 3);
        Enemy(queen);
        var queenAi = queen.AddComponent<QuenBee>();
        queenAi.player = hero.transform;
        queenAi.playerObject = hero;
        queenAi.animator = queen.GetComponent<Animator>();
        Set(queenAi, "soundFXObject", queen.GetComponent<AudioSource>());
        Set(queenAi, "beeSound", Clip("queen buzz", 2));
        // The value is boxed as a float, so the field must be a float or SetValue throws; hence
        // 15f, not 15.
        Set(queenAi, "attackDamage", 15f);
        var crown = Make("Crown", 130, 1);
        var crownScript = crown.AddComponent<quen_crown>();
        crownScript.playerObject = hero;
        crownScript.addingSpeedValues = 3;
        crownScript.playertext = TextObject("CrownText", 130, 2);
        crown.SetActive(false);
        queenAi.crown = crown;

        // The bee template goes through Enemy too, so it carries the Enemy tag, the enemy layer
        // and a health script.
        var bee = new GameObject("Bee") { isPrefab = true };
        Enemy(bee);
        var beeAi = bee.AddComponent<BeeEnemy>();
        beeAi.player = hero.transform;
        beeAi.playerObject = hero;
        beeAi.animator = bee.GetComponent<Animator>();
        beeAi.queenBee = queen;
        Set(beeAi, "soundFXObject", bee.GetComponent<AudioSource>());
        Set(beeAi, "beeSound", Clip("buzz", 2));
        Set(Make("BeePool", 130, 0).AddComponent<BeePool>(), "beePrefab", bee);
        var hive = Make("BeeHive", 130, 0);
        Enemy(hive);
        var hiveScript = hive.AddComponent<BeeHive>();
        // A child at local (0, 2), so in the world the spawn point is at (130, 2), above the hive.
        Set(hiveScript, "spawnPoint", Make("SpawnPoint", 0, 2, hive).transform);
        hiveScript.queenBee = queen;
        // Switched off last, after the bee template and hive have been given the queen.
        queen.SetActive(false);

        // Backgrounds, each reading the camera.
        var sky = Make("Sky", 0, 5);
        sky.AddComponent<SpriteRenderer>().sprite = Art("sky", 20, 10);
        // Parallax factors per layer: sky 0.5, hills 0.3, and 0.2 and 0.6 for the scroller's far
        // and near layers.
        var parallax = sky.AddComponent<ParallaxController>();
        parallax.cam = camera;
        parallax.parallaxEffect = 0.5f;
        var hills = Make("Hills", 0, 3);
        hills.AddComponent<SpriteRenderer>().sprite = Art("hills", 20, 6);
        var hillsScript = hills.AddComponent<BackgroundController>();
        hillsScript.cam = camera;
        hillsScript.parallaxEffect = 0.3f;
        var layers = Make("Layers", 0, 0);
        layers.AddComponent<BackgroundScroller>().layers = new[]
        {
            new BackgroundScroller.ParallaxLayer { layer = Make("FarLayer", 0, 2, layers).transform, parallaxEffect = 0.2f },
            new BackgroundScroller.ParallaxLayer { layer = Make("NearLayer", 0, 1, layers).transform, parallaxEffect = 0.6f }
        };
        Make("Clouds", 0, 8).AddComponent<RepeatBackground>().imageWidth = 20;
        var fog = Make("Fog", 0, 1);
        fog.AddComponent<SpriteRenderer>().sprite = Art("fog", 20, 2);
        fog.AddComponent<BackgroundMover>();
    }

    /// <summary>
    /// Text objects start inactive with an empty TextMesh; the reward scripts receive them through
    /// playertext.
    /// </summary>
    static GameObject TextObject(string name, float x, float y)
    {
        var text = Make(name, x, y);
        text.AddComponent<TextMesh>();
        text.SetActive(false);
        return text;
    }
}
