using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Scene 5, Estimation: Matt floats up and down on the left and shoots at the number-shaped boss
/// on the right. Each shape takes as many hits as its number, and Matt gets as many charges.
/// </summary>
public static class EstimationScene
{
    public static void Build()
    {
        GameObject canvas = Object("EstimationCanvas");
        Image(canvas.name + "Background", canvas, "outer space with floating numbers");

        Add<EstimationDifficultyManager>(Object("DifficultyManager"), d =>
        {
            d.bossFireRate = 1.5f;
            d.bossCanFire = true;
            d.chaseAttackTime = 5f;
            d.chaseSpeed = 1.5f;
            d.burstAmount = 5;
            d.burstTimes = 3;
            d.innerBreakDistance = 5f;
        });

        // The bars: Matt's charges (yellow cells) and the boss's health (red cells), each with its
        // logo; the boss puts its shape on its bar's logo.
        PlayerChargesBar chargesBar = Bar<PlayerChargesBar>("ChargesBar", canvas, "Charge", Rgb(1f, 0.8f, 0.2f));
        chargesBar.logoImage.sprite = Sprite("Matt's charges logo");
        CellsBar bossBar = Bar<CellsBar>("BossHealthBar", canvas, "BossCell", Rgb(0.9f, 0.2f, 0.2f));
        Slider healthSlider = Add<Slider>(Object("PlayerHealthBar", canvas), s => s.value = 100f);

        // Matt on the left, shooting right.
        GameObject player = Body(Object("Player"), -70f, 0f, "Matt in his floating ship", 10f, true);
        player.GetComponent<Rigidbody2D>().drag = 4f;
        Add<Player>(player);
        Add<EnemyHealth>(player);
        Add<FloatingObject>(player, f => f.forceMagnitud = 100f);
        PlayerHealth playerHealth = Add<PlayerHealth>(player, h => h.healthSlider = healthSlider);
        BulletFireScript playerFire = Add<BulletFireScript>(player, f =>
        {
            f.automaticFiring = false;
            f.xVelocity = 1f;
            f.speed = 300f;
            f.bulletPrefab = BulletPrefab("PlayerBullet", "Matt's energy ball", "Untagged");
            f.bulletChargesBar = chargesBar;
            f.useBulletChargesBar = true;
        });

        // The boss at its home, between its floating borders, which brake it as it reaches them.
        GameObject borders = Object("FloatingBorders");
        borders.transform.position = new Vector3(70f, 0f);
        foreach (float y in new[] { 22f, -22f })
        {
            Add<BoxCollider2D>(borders, c =>
            {
                c.isTrigger = true;
                c.offset = new Vector2(0f, y);
                c.size = new Vector2(30f, 4f);
            });
        }
        // BossBulletFire's slow bullets set off from where the prefab lies: the boss's home.
        GameObject bossBullet = BulletPrefab("BossBullet", "boss's number ball", "BossBullet");
        bossBullet.transform.position = new Vector3(70f, 0f);
        GameObject boss = Body(Object("Boss"), 70f, 0f, null, 24f, false);
        // A braking force stops the boss over breakDistance times its mass, 5 units past the
        // border it reaches, so it drifts between about -13 and 13.
        boss.GetComponent<Rigidbody2D>().mass = 4f;
        Add<ConstantForce2D>(boss);
        Boss bossScript = Add<Boss>(boss, b =>
        {
            b.floatingBorders = borders;
            b.bossHealthBar = bossBar;
            b.breakDistance = 1.25f;
            b.randomAccelerationMagnitude = 40f;
            b.bossNumberShapes = new Sprite[11];
            for (int i = 0; i <= 10; i++)
            {
                b.bossNumberShapes[i] = Sprite("number shape " + i);
            }
        });
        Add<EnemyAttack>(boss, a => a.player = player);
        Add<BossFire>(boss, f =>
        {
            f.automaticFiring = true;
            f.xVelocity = -1f;
            f.speed = 60f;
            f.bulletPrefab = bossBullet;
            f.useBulletChargesBar = false;
        });
        GameObject damageArea = Object("BossDamageArea", boss);
        damageArea.transform.localPosition = new Vector3(0f, 0f);
        Add<BoxCollider2D>(damageArea, c =>
        {
            c.isTrigger = true;
            c.size = new Vector2(20f, 24f);
        });
        Add<BossDamageCollider>(damageArea);
        Add<ObjectPooler>(boss, p => p.pooledObject = bossBullet);
        Add<BossBulletFire>(boss);

        // The shield keeps to the boss's middle; the explosion cloud floats halfway.
        GameObject shield = Body(Object("Shield"), 50f, 0f, "evasive shield", 4f, true);
        shield.GetComponent<Rigidbody2D>().drag = 2f;
        shield.GetComponent<BoxCollider2D>().size = new Vector2(4f, 10f);
        Add<EvasiveShield>(shield, s =>
        {
            s.bossTransform = boss.transform;
            s.shieldVerticalOffset = 0f;
        });
        GameObject explosion = Object("Explosion");
        explosion.transform.position = new Vector3(0f, 0f);
        Add<SpriteRenderer>(explosion, s => s.sprite = Sprite("explosion cloud"));
        Add<BoxCollider2D>(explosion, c => c.size = new Vector2(10f, 10f));
        Add<Explosion>(explosion);

        // The wheel of shapes: eleven number shapes, each with its cross mark.
        ProgressWheel wheel = Add<ProgressWheel>(Object("ProgressWheel", canvas), w =>
        {
            w.interval = 2f;
            w.inactiveColor = Color.gray;
            w.shapesArray = new Image[11];
        });
        for (int i = 0; i <= 10; i++)
        {
            wheel.shapesArray[i] = Image("Shape" + i, wheel.gameObject, "number shape " + i);
            Button("Shape" + i + "Cross", wheel.shapesArray[i].gameObject, () => { }, "cross mark");
        }

        Button("Fire", canvas, playerFire.Fire, "fire button");

        // Battle mode's scores.
        EstimationLevelPointsTracker points = Add<EstimationLevelPointsTracker>(Object("PointsTracker", canvas), p =>
        {
            p.addUpAmount = 10;
            p.levelProfile = Assets.Profile(4);
            p.currentScoreText = Text("CurrentScore", canvas, "Now 00 pts");
            p.bestScoreText = Text("BestScore", canvas, "Best 00 pts");
        });

        GameObject gameOverPanel = Panel("GameOverPanel", canvas, "Matt adrift in space", "Game over").gameObject;
        GameObject levelPassedPanel = Panel("LevelPassedPanel", canvas, "Matt cheering over the broken boss", "The boss is beaten!").gameObject;
        StarsRatingComponent stars = StarsRating(levelPassedPanel, 4);

        // Exit is drawn over the panels: it is the way back after the game over or the win.
        InterfaceCommandsController commands = null;
        Button exit = Button("Exit", canvas, () => commands.SwitchLevel("LevelsMenu"), "exit door");
        commands = Add<InterfaceCommandsController>(exit.gameObject);

        Add<EstimationLevelController>(Object("LevelController"), c =>
        {
            c.bossReference = bossScript;
            c.playerReference = player;
            c.progressWheel = wheel;
            c.gameOverPanel = gameOverPanel;
            c.levelPassedPanel = levelPassedPanel;
            c.pointsTracker = points;
            c.starsRatingComponent = stars.gameObject;
            c.playerHealth = playerHealth;
        });

        EstimationMusicController music = Add<EstimationMusicController>(Object("MusicController"));
        music.backgroundMusicSource = Add<AudioSource>(Object("BackgroundMusic", music.gameObject), s =>
        {
            s.clip = new AudioClip("space battle music", 120);
            s.loop = true;
        });
        music.effectsSource = Add<AudioSource>(Object("Effects", music.gameObject));
        music.monsterGroarSounds = new[] { new AudioClip("boss roar", 1.5f) };
        music.bulletFireSounds = new[] { new AudioClip("energy ball shot", 0.3f) };
        music.damageSounds = new[] { new AudioClip("Matt says ouch", 0.8f) };
    }

    /// <summary>A sprite with a body that gravity leaves alone and a square box collider.</summary>
    static GameObject Body(GameObject gameObject, float x, float y, string sprite, float size, bool trigger)
    {
        gameObject.transform.position = new Vector3(x, y);
        Add<SpriteRenderer>(gameObject, s => s.sprite = sprite == null ? null : Sprite(sprite));
        Add<Rigidbody2D>(gameObject, b => b.gravityScale = 0f);
        Add<BoxCollider2D>(gameObject, c =>
        {
            c.isTrigger = trigger;
            c.size = new Vector2(size, size);
        });
        return gameObject;
    }

    /// <summary>A bullet prefab; bullets go back to their pool 5 s after they are fired.</summary>
    static GameObject BulletPrefab(string name, string sprite, string tag)
    {
        GameObject bullet = Body(Prefab(name), 0f, 0f, sprite, 2f, false);
        bullet.tag = tag;
        Add<Bullet>(bullet);
        Add<BulletInactivationScript>(bullet);
        return bullet;
    }

    /// <summary>A bar of cells made from a cell prefab, with its logo.</summary>
    static T Bar<T>(string name, GameObject parent, string cell, Color filled) where T : CellsBar, new()
    {
        GameObject cellPrefab = Prefab(cell);
        Add<Image>(cellPrefab);
        GameObject bar = Object(name, parent);
        return Add<T>(bar, b =>
        {
            b.cellPrefab = cellPrefab;
            b.logoImage = Image(name + "Logo", bar);
            b.fillArea = Object(name + "Cells", bar);
            b.filledColor = filled;
            b.emptyColor = Color.gray;
            b.xScale = 20;
        });
    }
}
