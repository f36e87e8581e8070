using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Filled by SwitchNumberShape when a shape is replaced. The shown calls always pass false for
/// bossDefeated, because the final defeat is reported through BossDefeatedEventArgs instead.
/// </summary>
public class ShapeDefeatedEventArgs : EventArgs
{
    public int shapeDefeatedIndex;
    public int newShapeIndex;
    public int availableShapes;
    public bool bossDefeated;

    public ShapeDefeatedEventArgs(int oldShape, int newShape, int availableShapes, bool bossDefeated)
    {
        shapeDefeatedIndex = oldShape;
        newShapeIndex = newShape;
        this.availableShapes = availableShapes;
        this.bossDefeated = bossDefeated;
    }
}

public class BossDefeatedEventArgs : EventArgs
{
    public int shapeDefeatedIndex;

    public BossDefeatedEventArgs(int shapeDefeatedIndex)
    {
        this.shapeDefeatedIndex = shapeDefeatedIndex;
    }
}

public class Boss : MonoBehaviour
{
    public int CurrentNumberShape { get; set; }
    public Vector2 InitialPosition { get; set; }

    [Header("GO references")]
    public GameObject floatingBorders;
    public CellsBar bossHealthBar;

    [Header("Assets: Sprites")]
    public Sprite[] bossNumberShapes;

    [Header("Physics Parameters")]
    public float breakDistance = 10f;
    public float randomAccelerationMagnitude = 20f;

    /// <summary>
    /// Shape indices still to be drawn. Each index selects both a sprite in bossNumberShapes and
    /// the cell count of the health bar.
    /// </summary>
    private List<int> availableShapes;

    private Rigidbody2D rb2dComponent;
    private BoxCollider2D topBorder;
    private BoxCollider2D bottomBorder;
    private EnemyAttack enemyAttackComponent;

    // Custom events.
    public EventHandler<ShapeDefeatedEventArgs> shapeDefeatedEventHandler;
    public EventHandler<BossDefeatedEventArgs> bossDefeatedEventHandler;
    public EventHandler bossDamagedEventHandler;

    private int bossAdjustingCounter;

    /// <summary>
    /// In Story mode this excludes the current shape, because drawn shapes are removed from
    /// the list.
    /// </summary>
    public int AvailableShapes
    {
        get
        {
            return availableShapes.Count;
        }
    }

    private float InnerBreakDistance
    {
        get
        {
            return EstimationDifficultyManager.instance.InnerBreakDistance;
        }
    }

    private void Awake()
    {
        InitialPosition = transform.position;
        availableShapes = new List<int>();

        // Index 0 is never drawn. With 11 sprites, Story gets 1 to 9 and keeps 10 for the
        // last shape, while Battle gets 1 to 10.
        if (ApplicationModel.PlayingMode == PlayingMode.Story)
        {
            for (int i = 1; i < bossNumberShapes.Length - 1; i++)
            {
                availableShapes.Add(i);
            }
        }
        else if (ApplicationModel.PlayingMode == PlayingMode.Battle)
        {
            for (int i = 1; i < bossNumberShapes.Length; i++)
            {
                availableShapes.Add(i);
            }
        }
    }

    /// <summary>
    /// Assigns attributes after the `Awake` call.
    /// Currently used to:
    /// - Assign starting number shape.
    /// - Reset the player charges with the given number of charges.
    /// - Configure the starting colour of the Progress Wheel.
    /// - Assign attribute `rb2dComponent`.
    /// </summary>
    private void Start()
    {
        // Must run before the charge reset below, which reads CurrentNumberShape: a shape of 7
        // gives the player 7 charges.
        SwitchNumberShape(false);
        // Player's charges are equal to the amount of cells
        // of the boss.
        EstimationLevelController.instance.playerReference.GetComponent<BulletFireScript>().ResetPlayerCharges(CurrentNumberShape);
        EstimationLevelController.instance.progressWheel.SetActiveColor(CurrentNumberShape);

        rb2dComponent = GetComponent<Rigidbody2D>();
        enemyAttackComponent = GetComponent<EnemyAttack>();

        // Assigns top and bottom "floating border" attributes; the difference is
        // the relative distance to the border with respect the offset y.
        // Offset positive -> Distance to top is greater than to bottom
        // Offset negative -> Distance to bottom is greater than to top
        BoxCollider2D[] borderColliders = floatingBorders.GetComponents<BoxCollider2D>();
        // Expects exactly two box colliders on floatingBorders. The one with a positive y offset
        // is taken as the top.
        if (borderColliders[0].offset.y > 0)
        {
            topBorder = borderColliders[0];
            bottomBorder = borderColliders[1];
        }
        else
        {
            topBorder = borderColliders[1];
            bottomBorder = borderColliders[0];
        }

        AssignSubscribersToEvents();
    }

    private void OnEnable()
    {
        // Deactivating the object stops its coroutines, so the position check is restarted on
        // every enable, including the one AdjustBossPosition causes itself.
        StartCoroutine(AdjustBossPosition());
    }

    private void FixedUpdate()
    {
        // During a chase EnemyAttack moves the boss directly, so the floating forces are held at
        // zero.
        if (enemyAttackComponent.chaseAttacking)
        {
            GetComponent<ConstantForce2D>().force = new Vector2(0, 0);
            return;
        }

        // Return boss back to the center if something in the algorithm went wrong.
        if (rb2dComponent.velocity.magnitude < 0.5f)
        {
            GetComponent<ConstantForce2D>().force = new Vector2(0, 0);
            // Pushes a stalled boss toward y = 0: at y = -3 the force becomes
            // +randomAccelerationMagnitude.
            Accelerate(transform.position.y < 0 ? 1 : -1);
            Debug.Log("ACCELERATE HARDER " + transform.position.y);
        }

        // Accelerate constantly, but not always.
        if (UnityEngine.Random.value < 0.7 || Mathf.Abs(rb2dComponent.position.y) < 1f)
        {
            // Accelerate() only acts within 0.05 of the centre line, so this mostly picks a new
            // random push as the boss crosses it. When it acts, it overrides the push set above.
            Accelerate();
        }
    }

    /// <summary>
    /// Brakes the boss when it reaches a floating border.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (GetComponent<EnemyAttack>().chaseAttacking)
        {
            GetComponent<ConstantForce2D>().force = new Vector2(0, 0);
            return;
        }

        // Only colliders without a Bullet, or tagged BossBullet, count as borders. A collider with
        // a zero y offset matches none of the branches below.
        if (other.GetComponent<Bullet>() == null || other.CompareTag("BossBullet"))
        {
            // Accelerated upstairs and top trigger activated,
            // so we brake.
            if (other.offset.y > 0 && GetComponent<Rigidbody2D>().velocity.y > 0)
            {
                Break();
            }
            // Accelerated dowsntairs and bottom trigger activated,
            // so we brake.
            else if (other.offset.y < 0 && rb2dComponent.velocity.y < 0)
            {
                Break();
            }
            // Inverse case for the top limit,
            // apply smaller acceleration and turn off.
            else if (other.offset.y > 0 && GetComponent<Rigidbody2D>().velocity.y < 0)
            {
                // The boss is moving away from the border it touched, so it stops over the shorter
                // distance set by the difficulty manager.
                StartCoroutine(BreakAndForceStop(InnerBreakDistance));
            }
            // Inverse case for the bottom limit,
            // apply smaller acceleration and turn off.
            else if (other.offset.y < 0 && rb2dComponent.velocity.y > 0)
            {
                StartCoroutine(BreakAndForceStop(InnerBreakDistance));
            }
        }
    }

    /// <summary>
    /// Applies a constant force on the opposite direction of the
    /// kinematic movement, so it decelerates down to the complete
    /// stop.
    /// </summary>
    public void Break()
    {
        // From v² = 2ad: with vy = 10 and breakDistance = 10 the force is -100 / 20 = -5, and with
        // vy = -10 it is +5, always opposing the motion. The value is applied as a force, so the
        // actual deceleration is divided by the body's mass.
        Vector2 speedVector = rb2dComponent.velocity;

        // Either the breakDistance is positive or negative,
        // so that the denominator is always negative.
        float denominatorDeltaDistance;
        if (speedVector.y < 0)
        {
            // Speed vector is downward.
            denominatorDeltaDistance = -1 * breakDistance;
        }
        else
        {
            // Speed vector is upward.
            denominatorDeltaDistance = breakDistance;
        }

        Vector2 deceleration = new Vector2(0, -1f * Mathf.Pow(speedVector.y, 2) / (2 * denominatorDeltaDistance));

        GetComponent<ConstantForce2D>().force = deceleration;
    }

    /// <summary>
    /// Overload of the breaking method, considering a specified
    /// breaking distance.
    /// </summary>
    /// <param name="breakDistance">Breaking distance for the boss.</param>
    public void Break(float breakDistance)
    {
        // Same formula using the given distance, which shadows the breakDistance field.
        Vector2 speedVector = rb2dComponent.velocity;

        // Either the breakDistance is positive or negative,
        // so that the denominator is always negative.
        float denominatorDeltaDistance;
        if (speedVector.y < 0)
        {
            // Speed vector is downward.
            denominatorDeltaDistance = -1 * breakDistance;
        }
        else
        {
            // Speed vector is upward.
            denominatorDeltaDistance = breakDistance;
        }

        Vector2 deceleration = new Vector2(0, -1f * Mathf.Pow(speedVector.y, 2) / (2 * denominatorDeltaDistance));

        GetComponent<ConstantForce2D>().force = deceleration;
    }

    /// <summary>
    /// Same as <see cref="Break(float)"/>, but also sets current
    /// speed to zero when it has halted.
    /// </summary>
    /// <param name="breakDistance">Breaking distance for the boss.</param>
    /// <returns></returns>
    public IEnumerator BreakAndForceStop(float breakDistance)
    {
        Break(breakDistance);
        // Polls every frame. Only the force is cleared afterwards, and the coroutine keeps waiting
        // as long as the speed stays above 0.1.
        while (rb2dComponent.velocity.magnitude > 0.1f)
        {
            yield return null;
        }
        GetComponent<ConstantForce2D>().force = new Vector2(0, 0);
    }

    /// <summary>
    /// Whenever the boss is kinematically outside the Canvas,
    /// it gets back to its default position.
    /// </summary>
    private IEnumerator AdjustBossPosition()
    {
        while (true)
        {
            // Checked once a second. The reset point (70, 0) is the same home position EnemyAttack
            // returns to after a chase. Deactivating also stops coroutines on this object's other
            // components, such as EnemyAttack.
            if (gameObject.transform.position.magnitude > 100f)
            {
                gameObject.SetActive(false);
                gameObject.GetComponent<ConstantForce2D>().force = new Vector2(0f, 0f);
                gameObject.transform.position = new Vector2(70f, 0f);
                gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Vertically accelerates the boss in a random
    /// orientation.
    /// </summary>
    public void Accelerate()
    {
        // Only re-aims near the centre line, so a push set elsewhere is kept until the boss
        // crosses y = 0 again. Uses a fixed 50, not randomAccelerationMagnitude.
        if (Mathf.Abs(rb2dComponent.position.y) >= 0.05f)
        {
            return;
        }

        float acceleration = 50f;

        // Negative acceleration.
        if (UnityEngine.Random.value < 0.5)
        {
            acceleration *= -1;
        }

        Vector2 forceVector = new Vector2(0, acceleration);
        GetComponent<ConstantForce2D>().force = forceVector;
    }

    /// <summary>
    /// Accelerates the boss in a specified direction.
    /// </summary>
    public void Accelerate(int direction)
    {
        // direction is expected to be 1 or -1.
        float acceleration = randomAccelerationMagnitude * direction;

        Vector2 forceVector = new Vector2(0, acceleration);
        GetComponent<ConstantForce2D>().force = forceVector;
    }

    public void SwitchNumberShape(bool aShapeWasDefeated)
    {
        Debug.Log("SwitchNumberShape");
        int previousShapeIndex = CurrentNumberShape;
        bool bossHasBeenDefeated = false;

        if (availableShapes.Count > 0)
        {
            // Story removes the drawn shape so none repeats. Battle never removes any, so its
            // list never shrinks.
            int randomShapeIndex = UnityEngine.Random.Range(0, availableShapes.Count);
            CurrentNumberShape = availableShapes[randomShapeIndex];
            if (ApplicationModel.PlayingMode == PlayingMode.Story)
            {
                availableShapes.RemoveAt(randomShapeIndex);
            }
        }
        else if (previousShapeIndex != 10)
        {
            // Once the list is empty the boss takes shape 10 as its last form. Defeating that
            // shape raises the boss-defeated event.
            CurrentNumberShape = 10;
        }
        else
        {
            BossDefeatedEventArgs bde = new BossDefeatedEventArgs(previousShapeIndex);
            // Called without a null check, so at least one subscriber must be attached before the
            // last shape falls.
            bossDefeatedEventHandler(this, bde);
            bossHasBeenDefeated = true;
        }
        // This is a valid scenario. In case the boss has not reach its maximum
        // shape(number 10), and the last number shape was defeated, 
        // the battle has ended, the boss has beeen defeated.
        if (bossHasBeenDefeated)
        {
            // Returns before the sprite update and the shape-defeated event, so the final defeat
            // raises only the boss-defeated event.
            return;
        }

        // bossNumberShapes must hold at least 11 sprites for shape 10 to exist.
        Sprite newSprite = bossNumberShapes[CurrentNumberShape];
        GetComponent<SpriteRenderer>().sprite = newSprite;
        bossHealthBar.logoImage.sprite = newSprite;
        bossHealthBar.ResetHealthBar(CurrentNumberShape);

        // When a shape was defeated, notify subscribers to this event.
        if (shapeDefeatedEventHandler != null && aShapeWasDefeated)
        {
            ShapeDefeatedEventArgs ea = new ShapeDefeatedEventArgs(previousShapeIndex, CurrentNumberShape, availableShapes.Count, false);
            shapeDefeatedEventHandler(this, ea);
        }
    }

    private void AssignSubscribersToEvents()
    {
        // EstimationMusicController.instance must exist by the time Start runs.
        bossDamagedEventHandler += EstimationMusicController.instance.EstimationMusicController_OnBossDamaged_Boss;
    }

    public virtual void OnBossDamaged()
    {
        if (bossDamagedEventHandler != null)
        {
            bossDamagedEventHandler(this, null);
        }
    }
}
