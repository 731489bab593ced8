using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job of the game, each on the level that example/ builds.</summary>
public class GameTests
{
    /// <summary>
    /// Holds everything written to the console after the constructor redirects it. Played and the
    /// logged-message checks both read it.
    /// </summary>
    readonly StringWriter console = new StringWriter();
    GameObject hero;
    HeroKnight knight;
    HealthSystem health;
    Rigidbody2D body;
    Animator animator;

    public GameTests()
    {
        // Console.SetOut is process-wide, and the engine, scene and physics state is static, so
        // the assembly turns off parallel test runs.
        Console.SetOut(console);
        Load();
    }

    void Load()
    {
        // A fixed seed makes the values drawn from Random repeat across runs and reloads.
        Random.InitState(7);
        Scenes.Register();
        SceneManager.LoadScene(1);
        hero = GameObject.Find("HeroKnight");
        knight = hero.GetComponent<HeroKnight>();
        health = hero.GetComponent<HealthSystem>();
        body = hero.GetComponent<Rigidbody2D>();
        animator = hero.GetComponent<Animator>();
        // Twenty frames run before each test body, and their console text is then cleared, so
        // Played only sees later sounds.
        Hold(20);
        console.GetStringBuilder().Clear();
    }

    static void Hold(int frames, params string[] inputs)
    {
        // The given keys stay held for every frame of this call, and a call with none holds no
        // key, which is how tests release one.
        Input.SetHeld(inputs);
        for (int i = 0; i < frames; i++) Application.RunFrame();
    }

    /// <summary>
    /// The trailing newline makes this match a whole sound line, so "sword 1" is not found in a
    /// "sword 12" line.
    /// </summary>
    bool Played(string clip) => console.ToString().Contains("sound: " + clip + Environment.NewLine);

    void PutHero(float x) => hero.transform.position = new Vector3(x, hero.transform.position.y, 0);

    List<float> HitTimes()
    {
        var times = new List<float>();
        // Every later health change, heals included, records the game time at which it happens as
        // frames run.
        health.OnHealthChanged += (source, before, after) => times.Add(Time.time);
        return times;
    }

    static GameObject Find(string name) => GameObject.Find(name);

    static EnemyHealthSystem EnemyHealth(string name) => Find(name).GetComponent<EnemyHealthSystem>();

    [Fact]
    public void MenuPlayLoadsLevelEscapeReturnsQuitEnds()
    {
        // PlayGame switches to build index 1 at once, one frame with escape held returns to 0, and
        // QuitGame sets Application.hasQuit.
        SceneManager.LoadScene(0);
        Find("Menu").SendMessage("PlayGame");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Hold(1, "escape");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Find("Menu").SendMessage("QuitGame");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void RunSetsSpeedAndFacingAndPlaysWalkOnGrass()
    {
        // Holding right leaves the velocity at m_speed, the sprite unflipped and the attack
        // collider on the positive side, and one frame of left mirrors all three.
        Hold(10, "right");
        Assert.Equal(knight.m_speed, body.linearVelocity.x);
        Assert.False(hero.GetComponent<SpriteRenderer>().flipX);
        Assert.True(knight.attackCollider.localPosition.x > 0);
        Assert.True(Played("walk"));
        Hold(1, "left");
        Assert.Equal(-knight.m_speed, body.linearVelocity.x);
        Assert.True(hero.GetComponent<SpriteRenderer>().flipX);
        Assert.True(knight.attackCollider.localPosition.x < 0);
    }

    [Fact]
    public void JumpRisesAndLandsAgain()
    {
        // One frame of space gives an upward speed of 7.5 and clears Grounded, and landing is
        // checked only after 100 idle frames.
        Hold(1, "space");
        Assert.Equal(7.5f, body.linearVelocity.y);
        Assert.False(animator.GetBool("Grounded"));
        Assert.True(Played("jump"));
        Assert.False(Played("land"));
        Hold(100);
        Assert.True(animator.GetBool("Grounded"));
        Assert.True(Played("land"));
    }

    [Fact]
    public void RollPushesAndShortensColliderForItsDuration()
    {
        // The roll starts at an x speed of 6, keeps the shorter collider through 28 frames and is
        // back at full height by frame 30.
        Hold(1, "left shift");
        Assert.Contains("Roll", animator.triggers);
        Assert.Equal(6f, body.linearVelocity.x);
        Assert.Equal(0.6314416f, knight.characterCollider.size.y, 4);
        Hold(27);
        Assert.Equal(0.6314416f, knight.characterCollider.size.y, 4);
        Hold(2);
        Assert.Equal(1.262634f, knight.characterCollider.size.y, 4);
    }

    [Fact]
    public void BlockHalvesDamageUntilReleased()
    {
        // Worked numbers: "p" takes 10, so while blocking it takes 5, leaving 95, and once
        // blocking ends the next "p" takes the full 10, leaving 85.
        Hold(1, "mouse 1");
        Assert.True(knight.m_blocking);
        Hold(1, "mouse 1", "p");
        Assert.Equal(95, health.CurrentHealth);
        Hold(1);
        Assert.False(knight.m_blocking);
        Hold(1, "p");
        Assert.Equal(85, health.CurrentHealth);
    }

    [Fact]
    public void AttackHurtsEnemiesInRangeAndRunsTheCombo()
    {
        // The first swing reaches no enemy, so all of them keep full health, and the three swings
        // beside the boar, 16 frames apart, each take knight.damage.
        var enemies = GameObject.FindGameObjectsWithTag("Enemy").Select(o => o.GetComponent<EnemyHealthSystem>()).ToList();
        Hold(1, "mouse 0");
        Assert.True(Played("sword 1") || Played("sword 2") || Played("sword 3"));
        Assert.All(enemies, e => Assert.Equal(e.MaxHealth, e.CurrentHealth));
        var boar = EnemyHealth("Boar");
        PutHero(boar.transform.position.x - 1);
        for (int i = 0; i < 3; i++)
        {
            Hold(15);
            Hold(1, "mouse 0");
        }
        Assert.Equal(100 - 3 * knight.damage, boar.CurrentHealth);
        // With four swings in all, the triggers run Attack1, Attack2, Attack3 and then wrap back
        // to Attack1.
        Assert.Equal(new[] { "Attack1", "Attack2", "Attack3", "Attack1" }, animator.triggers.Where(t => t.StartsWith("Attack")));
    }

    [Fact]
    public void WallSlideAndWallJump()
    {
        // Holding right here makes the hero wall-slide, with its fall speed held at -2.
        hero.transform.position = new Vector3(159, 3, 0);
        Hold(20, "right");
        Assert.True(animator.GetBool("WallSlide"));
        Assert.Equal(-2f, body.linearVelocity.y);
        // The wall jump gives (-15, 8). For 5 frames the held right key leaves the -15 alone, and
        // 10 frames later the run speed is back.
        Hold(1, "right", "space");
        Assert.Equal(new Vector2(-15, 8), body.linearVelocity);
        Assert.Equal(1, knight.m_facingDirection);
        Hold(5, "right");
        Assert.Equal(-15f, body.linearVelocity.x);
        Hold(10, "right");
        Assert.Equal(knight.m_speed, body.linearVelocity.x);
    }

    [Fact]
    public void SlideDustSpawnsAtTheFacingSideAndDestroysItself()
    {
        // The dust appears at WallSensor_R2 while the hero faces right. After destroyEvent it is
        // gone by the end of the next frame, because Destroy only queues the object.
        hero.SendMessage("AE_SlideDust");
        var dust = Find("SlideDust(Clone)");
        Assert.Equal(hero.transform.Find("WallSensor_R2").position, dust.transform.position);
        dust.SendMessage("destroyEvent");
        Hold(1, "left");
        Assert.True(dust == null);
        // Facing left puts the next dust at WallSensor_L2, mirrored with an x scale of -1.
        hero.SendMessage("AE_SlideDust");
        dust = Find("SlideDust(Clone)");
        Assert.Equal(hero.transform.Find("WallSensor_L2").position, dust.transform.position);
        Assert.Equal(-1f, dust.transform.localScale.x);
    }

    [Fact]
    public void HealthKeysBarAndDeathReloadTheLevel()
    {
        // "p" leaves 90 on both health and slider, and two "o" presses a frame apart restore 100.
        var slider = Find("HealthBar").GetComponent<Slider>();
        Hold(1, "p");
        Assert.Equal(90, health.CurrentHealth);
        Assert.Equal(90, slider.value);
        Hold(1, "o");
        Hold(1);
        Hold(1, "o");
        Assert.Equal(100, health.CurrentHealth);
        // A hit after death must not start the Death trigger a second time.
        health.ChangeHealth(-100);
        health.ChangeHealth(-10);
        Assert.Single(animator.triggers, "Death");
        Assert.True(Played("die"));
        // The knight stays enabled for 45 frames after death. Within 10 more it is disabled, this
        // hero is destroyed, and the new HeroKnight has 100 health.
        Hold(45);
        Assert.True(knight.enabled);
        Hold(10);
        Assert.False(knight.enabled);
        Assert.True(hero == null);
        Assert.Equal(100, Find("HeroKnight").GetComponent<HealthSystem>().CurrentHealth);
    }

    [Fact]
    public void EnemyHitBleedsAndDeathLeavesPool()
    {
        var boar = EnemyHealth("Boar");
        PutHero(boar.transform.position.x - 1);
        // A positive change plays no hurt sound. A hit plays one and spawns Blood between the hero
        // and the boar on x.
        boar.ChangeHealth(10);
        Assert.False(Played("Boar hurt"));
        boar.ChangeHealth(-10);
        Assert.True(Played("Boar hurt"));
        var blood = Find("Blood(Clone)");
        Assert.InRange(blood.transform.position.x, hero.transform.position.x, boar.transform.position.x);
        Hold(1);
        // After one frame the blood shows one of bloodSprite's indices 4 to 7, and five frames
        // later it is destroyed.
        var sprites = blood.GetComponent<bloodScript>().bloodSprite;
        Assert.InRange(Array.IndexOf(sprites, blood.GetComponent<SpriteRenderer>().sprite), 4, 7);
        Hold(5);
        Assert.True(blood == null);
        int told = 0;
        boar.OnHealthChanged += (source, before, after) => told++;
        // With no blood prefab set, a hit still raises OnHealthChanged exactly once.
        boar.bloodEffect = null;
        boar.ChangeHealth(-10);
        Assert.Equal(1, told);
        boar.ChangeHealth(-100);
        Assert.True(Played("Boar dead"));
        Assert.NotNull(Find("BloodPool(Clone)"));
        Assert.False(boar.gameObject.activeSelf);
    }

    [Fact]
    public void BoarPatrolsChasesBitesWithCooldownAndIsStunnedByHits()
    {
        var boar = Find("Boar").transform;
        // The boar is left of x 23 after 40 frames and right of 24 after 100 more.
        Hold(40);
        Assert.True(boar.position.x < 23);
        Hold(100);
        Assert.True(boar.position.x > 24);
        // After one hit, its x must not change for 150 frames.
        EnemyHealth("Boar").ChangeHealth(-10);
        Hold(2);
        float stunnedAt = boar.position.x;
        Hold(150);
        Assert.Equal(stunnedAt, boar.position.x);
        var bites = HitTimes();
        // With the hero 5 units to its left, the boar bites twice in 300 frames, taking health
        // from 100 to 80, with the bites 3 to 3.1 game seconds apart.
        PutHero(boar.position.x - 5);
        Hold(300);
        Assert.True(Played("Boar bite"));
        Assert.Equal(2, bites.Count);
        Assert.Equal(80, health.CurrentHealth);
        Assert.InRange(bites[1] - bites[0], 3f, 3.1f);
    }

    [Fact]
    public void KingBoarDeathShowsRingThatAddsDamage()
    {
        EnemyHealth("KingBoar").ChangeHealth(-100);
        var ring = Find("KingRing");
        Hold(1);
        Assert.Equal(20, knight.damage);
        Hold(49);
        Assert.False(ring == null);
        Hold(2);
        Assert.True(ring == null);
        Assert.Equal(20, knight.damage);
    }

    [Fact]
    public void SkeletonAttacksThenDiesAndDropsHealthPoint()
    {
        var skeleton = EnemyHealth("Skeleton");
        PutHero(skeleton.transform.position.x - 3);
        Hold(100, "mouse 1");
        Assert.Equal(95, health.CurrentHealth);
        Assert.True(Played("shield"));
        Hold(1);
        // Worked numbers: 95 - 30 = 65, and when the HealthPoint appears 1.1 above the skeleton,
        // health reads 85. It still reads 85 after the point is gone.
        health.ChangeHealth(-30);
        skeleton.ChangeHealth(-100);
        Hold(1);
        Assert.True(skeleton.GetComponent<Animator>().GetBool("IsDead"));
        Hold(20);
        Assert.False(skeleton.gameObject.activeSelf);
        var point = Find("HealthPoint(Clone)");
        Assert.Equal(skeleton.transform.position.y + 1.1f, point.transform.position.y, 3);
        Assert.Equal(85, health.CurrentHealth);
        Hold(60);
        Assert.True(point == null);
        Assert.Equal(85, health.CurrentHealth);

        // Killed while patrolling with the hero beside it, or once it has closed in to attack.
        foreach (int framesBefore in new[] { 0, 2 })
        {
            // Each pass reloads the level. After its death frame the skeleton must not move or
            // harm the hero.
            Load();
            skeleton = EnemyHealth("Skeleton");
            PutHero(skeleton.transform.position.x - 0.8f);
            Hold(framesBefore);
            skeleton.ChangeHealth(-100);
            Hold(1);
            float diedAt = skeleton.transform.position.x;
            Hold(4);
            Assert.Equal(diedAt, skeleton.transform.position.x);
            Assert.Equal(100, health.CurrentHealth);
        }
    }

    [Fact]
    public void HiveSpawnsPooledBeesThatStingAndWakesTheQueen()
    {
        var spawn = Find("BeeHive").transform.Find("SpawnPoint").position;
        // After 5300 frames there are exactly 35 bee clones, each within one unit of the hive's
        // spawn point.
        Hold(5300);
        var bees = GameObject.FindGameObjectsWithTag("Enemy").Where(o => o.name == "Bee(Clone)").ToList();
        Assert.Equal(35, bees.Count);
        Assert.All(bees, bee => Assert.True(Vector2.Distance(bee.transform.position, spawn) <= 1));

        Load();
        var stings = HitTimes();
        PutHero(127);
        // A second sting follows the first 2 seconds later, within 0.01, with none in the 1.5
        // seconds after the first.
        Hold(200);
        Assert.Contains(stings, time => Math.Abs(time - stings[0] - 2) < 0.01f);
        Assert.DoesNotContain(stings, time => time > stings[0] && time < stings[0] + 1.5f);

        var queen = Find("BeeHive").GetComponent<BeeHive>().queenBee;
        EnemyHealth("BeeHive").ChangeHealth(-100);
        Assert.False(queen.activeSelf);
        Hold(150);
        Assert.True(queen.activeSelf);

        // A bee killed mid-attack stings again once the pool hands it out; one with no player idles.
        Load();
        stings = HitTimes();
        // The bee that dies mid-attack is the next one the pool hands out, and once it is placed
        // on the hero again it stings within 3 frames.
        var bee = Find("Bee(Clone)");
        bee.transform.position = hero.transform.position;
        Hold(3);
        bee.GetComponent<EnemyHealthSystem>().ChangeHealth(-100);
        Assert.Same(bee, BeePool.Instance.GetBee());
        bee.transform.position = hero.transform.position;
        Hold(3);
        Assert.Equal(2, stings.Count);
        GameObject.Instantiate(bee).GetComponent<BeeEnemy>().playerObject = null;
        Hold(1);
        Assert.DoesNotContain("NullReferenceException", console.ToString());
    }

    [Fact]
    public void QueenDivesOncePerAttackAndLeavesCrown()
    {
        var queen = Find("BeeHive").GetComponent<BeeHive>().queenBee;
        int dives = 0;
        // Only drops of exactly 15 count as dives.
        health.OnHealthChanged += (source, before, after) => dives += before - after == 15 ? 1 : 0;
        PutHero(129);
        queen.SetActive(true);
        Hold(90);
        var retreatFrom = queen.transform.position;
        Hold(5); // retreating at retreatSpeed, 5 units a second
        // The expected 0.5 units over 5 frames at 5 units a second means each frame advances 0.02
        // seconds of game time.
        Assert.Equal(0.5f, Vector2.Distance(retreatFrom, queen.transform.position), 3);
        Hold(5);
        Assert.Equal(1, dives);
        Hold(40);
        Assert.Equal(1, dives);
        Assert.True(Vector2.Distance(queen.transform.position, hero.transform.position) > 1);
        // Killing the queen deactivates it and adds a Crown that sets m_speed to 7. The crown
        // outlasts 140 frames and is gone by 152, together with CrownText.
        queen.GetComponent<EnemyHealthSystem>().ChangeHealth(-100);
        Assert.False(queen.activeSelf);
        var crown = Find("Crown");
        Assert.Equal(7, knight.m_speed);
        Assert.Equal("+3 Karakter hızı", Find("CrownText").GetComponent<TextMesh>().text);
        Hold(140);
        Assert.False(crown == null);
        Hold(12);
        Assert.True(crown == null);
        Assert.Null(Find("CrownText"));
    }

    [Fact]
    public void SpikeHurtsAtOnceAndEveryIntervalUntilLeft()
    {
        // Worked numbers: the spike takes 2 at once, from 100 to 98. While the body stays on it,
        // the next 2 come between frames 95 and 105, leaving 96.
        PutHero(-7);
        Hold(1);
        Assert.Equal(98, health.CurrentHealth);
        PutHero(-7.3f); // the left wall sensors leave the spike, the body stays on it
        Hold(95);
        Assert.Equal(98, health.CurrentHealth);
        Hold(10);
        Assert.Equal(96, health.CurrentHealth);
        PutHero(0);
        Hold(200);
        Assert.Equal(96, health.CurrentHealth);
    }

    [Fact]
    public void ChestOpensOnceBesideItAndRingAddsDamage()
    {
        var chest = Find("Chest").GetComponent<chest_script>();
        // Pressing e away from the chest leaves it closed. At x -3, e opens it, plays its sound
        // and raises damage from 10 to 15.
        Hold(1, "e");
        Assert.Equal(chest.closedChest, chest.GetComponent<SpriteRenderer>().sprite);
        PutHero(-3);
        Hold(2);
        Hold(1, "e");
        Assert.Equal(chest.openChest, chest.GetComponent<SpriteRenderer>().sprite);
        Assert.True(Played("open chest"));
        Assert.Equal(15, knight.damage);
        Assert.Equal("+5 Saldırı hasarı", Find("RewardText").GetComponent<TextMesh>().text);
        var ring = Find("BoarRing");
        Hold(110);
        Assert.True(ring == null);
        Assert.Null(Find("RewardText"));
        // With the console cleared, a second e press must neither play the open sound nor add
        // damage.
        console.GetStringBuilder().Clear();
        Hold(1, "e");
        Assert.False(Played("open chest"));
        Assert.Equal(15, knight.damage);
    }

    [Fact]
    public void DarkRoomTogglesLightMusicAndCover()
    {
        var light = Find("GlobalLight").GetComponent<Light2D>();
        var music = Find("Main Camera").GetComponent<AudioSource>();
        var cover = Find("RoomCover").GetComponent<SpriteRenderer>();
        // Entering at x -11 sets the light to 0 and starts the dark room music, and 30 frames
        // later the cover alpha is 5/255.
        PutHero(-11);
        Hold(1);
        Assert.Equal(0f, light.intensity);
        Assert.Equal("dark room music", music.clip.name);
        Assert.True(music.isPlaying);
        Hold(30);
        Assert.Equal(5 / 255f, cover.color.a, 3);
        // Leaving and entering again toggles the room back to light 0.7 and the level music.
        PutHero(-5);
        Hold(1);
        PutHero(-11);
        Hold(1);
        Assert.Equal(0.7f, light.intensity);
        Assert.Equal("level music", music.clip.name);
    }

    [Fact]
    public void ForestEntranceTogglesMusic()
    {
        var music = Find("Main Camera").GetComponent<AudioSource>();
        PutHero(-15);
        Hold(1);
        Assert.Equal("forest music", music.clip.name);
        PutHero(-5);
        Hold(1);
        PutHero(-15);
        Hold(1);
        Assert.Equal("level music", music.clip.name);
    }

    [Fact]
    public void MusicRejectsBadIndexClampsVolumeAndStops()
    {
        var music = Find("Main Camera").GetComponent<BackgroundMusicController>();
        // A bad index is logged and the clip is kept. Volumes are clamped to 0..1, and a missing
        // AudioSource is logged.
        music.ChangeMusic(3);
        Assert.Contains("Invalid music clip index: 3", console.ToString());
        Assert.Equal("level music", music.backgroundMusic.clip.name);
        music.changeVolume(1.5f);
        Assert.Equal(1f, music.backgroundMusic.volume);
        music.changeVolume(-0.2f);
        Assert.Equal(0f, music.backgroundMusic.volume);
        music.StopMusic();
        Assert.False(music.backgroundMusic.isPlaying);
        music.backgroundMusic = null;
        music.changeVolume(0.5f);
        Assert.Contains("Background music AudioSource is not assigned.", console.ToString());
    }

    [Fact]
    public void BackgroundsFollowTheCamera()
    {
        var camera = Find("Main Camera").transform;
        Transform sky = Find("Sky").transform, hills = Find("Hills").transform, far = Find("FarLayer").transform, clouds = Find("Clouds").transform;
        var fog = Find("Fog").GetComponent<Renderer>().material;
        float farStart = far.position.x, cameraStart = camera.position.x, fogStart = fog.mainTextureOffset.x;
        // Over 50 frames the sky follows the camera at 0.5, the hills at 0.3 and the far layer at
        // 0.2 of its travel, while the fog offset moves 0.5 and the clouds stay at 0.
        Hold(50, "right");
        Assert.Equal(camera.position.x * 0.5f, sky.position.x, 3);
        Assert.Equal(camera.position.x * 0.3f, hills.position.x, 1);
        Assert.Equal((camera.position.x - cameraStart) * 0.2f, far.position.x - farStart, 3);
        Assert.Equal(0.5f, fog.mainTextureOffset.x - fogStart, 3);
        Assert.Equal(0f, clouds.position.x);
        // At x 45, sky and hills carry an extra 20 and the clouds sit at 40.
        PutHero(45);
        Hold(3);
        Assert.Equal(20 + camera.position.x * 0.5f, sky.position.x, 3);
        Assert.Equal(20 + camera.position.x * 0.3f, hills.position.x, 1);
        Assert.Equal(40f, clouds.position.x);
    }

    [Fact]
    public void DropdownSampleShowsErrorOrBothValues()
    {
        var ui = new GameObject("Dropdowns");
        var sample = ui.AddComponent<DropdownSample>();
        var text = ui.AddComponent<TextMeshProUGUI>();
        var without = new GameObject("Without").AddComponent<TMP_Dropdown>();
        var with = new GameObject("With").AddComponent<TMP_Dropdown>();
        // The sample's fields are non-public, so reflection fills them.
        foreach (var (field, value) in new (string, object)[] { ("text", text), ("dropdownWithoutPlaceholder", without), ("dropdownWithPlaceholder", with) })
            typeof(DropdownSample).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sample, value);
        // A value of -1 on the placeholder dropdown gives the error, while values 1 and 2 are
        // joined by " - ".
        with.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
        without.value = 1;
        with.value = 2;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n1 - 2", text.text);
    }
}
