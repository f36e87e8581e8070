/*
 * Runs the boss's two counterattacks when the player's charge bar runs out. The first empty bar
 * for a shape starts a bullet burst and later ones start a chase, until the boss raises
 * shapeDefeatedEventHandler and re-arms the burst. Both coroutines wait attackWaitTime and give up
 * if the boss's shape changed meanwhile. They then stop the boss's repeating Fire, recharge the
 * player's bar and later restart Fire. Boss reads the public chaseAttacking flag to stop applying
 * its own floating forces while the chase moves the transform directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    public GameObject player;
    private PlayerHealth playerHealth;
    private EnemyHealth enemyHealth;

    /// <summary>
    /// True from the start of pursuit until arrival back at (70, 0); the burst coroutine checks it
    /// before restarting Fire.
    /// </summary>
    public bool chaseAttacking;
    private bool triggerAttack;
    public int attackDamage = 10;
    /// <summary>
    /// Counted from attackStartTime, which is stamped before the two-second wait, so pursuit itself
    /// lasts about three seconds.
    /// </summary>
    private float attackTime = 5;
    private float chaseSpeed = 3f;
    /// <summary>
    /// Shared by both coroutines: a burst started while a chase runs restamps it and so moves that
    /// chase's end.
    /// </summary>
    private float attackStartTime;
    private int initialShape;
    private float attackWaitTime = 2f;
    private bool hasBulletBurstBeenFired;

    public float ChaseAttackTime
    {
        get
        {
            return EstimationDifficultyManager.instance.ChaseAttackTime;
        }
    }

    public float ChaseSpeed
    {
        get
        {
            return EstimationDifficultyManager.instance.ChaseSpeed;
        }
    }

    private int BurstAmount
    {
        get
        {
            return EstimationDifficultyManager.instance.BurstAmount;
        }
    }

    private int BurstTimes
    {
        get
        {
            return EstimationDifficultyManager.instance.BurstTimes;
        }
    }

    public PlayerChargesBar PlayerChargesBar
    {
        get
        {
            return EstimationLevelController.instance.playerReference.GetComponent<BulletFireScript>().bulletChargesBar;
        }
    }

    private void Awake()
    {
        playerHealth = player.GetComponent<PlayerHealth>();
        enemyHealth = player.GetComponent<EnemyHealth>();
    }

    private void Start()
    {
        // Assign this method to every RanOutOfCharges event from the Player Charges Bar.
        PlayerChargesBar.ranOutOfChargesEventHandler += PlayerChargesBar_OnRanOutOfCharges;

        // Assign this method to every OnShapeDefeated event from the Boss.
        GetComponent<Boss>().shapeDefeatedEventHandler += Boss_OnShapeDefeated;
    }

    private IEnumerator ChaseAttackCoroutine()
    {
        attackStartTime = Time.time;
        // Recorded before the wait; if this shape is defeated within those two seconds, the attack
        // is dropped.
        initialShape = GetComponent<Boss>().CurrentNumberShape;
        yield return new WaitForSeconds(attackWaitTime);
        if (GetComponent<Boss>().CurrentNumberShape != initialShape)
        {
            yield break;
        }

        // The chase moves the transform directly, so the floating force is cleared, and
        // chaseAttacking keeps Boss from setting a new one.
        GetComponent<ConstantForce2D>().force = new Vector2(0f, 0f);
        GetComponent<BulletFireScript>().CancelInvoke("Fire");
        chaseAttacking = true;

        // Chase player.
        while (Time.time - attackStartTime < attackTime)
        {
            float deltaX = EstimationLevelController.instance.playerReference.transform.position.x - transform.position.x;
            float deltaY = EstimationLevelController.instance.playerReference.transform.position.y - transform.position.y;
            // Dividing by the distance gives a step of exactly ChaseSpeed units per physics step,
            // whatever the distance; the step is not scaled by time.
            float h = Mathf.Sqrt(Mathf.Pow(deltaX, 2) + Mathf.Pow(deltaY, 2));
            float unitDeltaX = deltaX / h;
            float unitDeltaY = deltaY / h;

            transform.Translate(new Vector3(unitDeltaX, unitDeltaY) * ChaseSpeed);

            yield return new WaitForFixedUpdate();
        }

        yield return null;

        // Recharge sperm cells of the player.
        PlayerChargesBar.RechargeCellBar();

        yield return null;

        // Get back to the start.
        while (true)
        {
            Debug.Log("GOING BACK");
            Vector2 position = new Vector2(70f, 0f);
            float deltaX = position.x - transform.position.x;
            float deltaY = position.y - transform.position.y;

            float h = Mathf.Sqrt(Mathf.Pow(deltaX, 2) + Mathf.Pow(deltaY, 2));
            float unitDeltaX = deltaX / h;
            float unitDeltaY = deltaY / h;

            // Within 2 units on both axes the whole remaining offset is applied, so the position
            // check below can match; for example, from (71.5, -0.8) it translates by (-1.5, 0.8).
            if (Mathf.Abs(deltaX) < 2f && Mathf.Abs(deltaY) < 2f)
            {
                transform.Translate(new Vector3(deltaX, deltaY));
            }
            else
            {
                transform.Translate(new Vector3(unitDeltaX, unitDeltaY) * ChaseSpeed);
            }

            // Only when both coordinates match does Fire restart on the TimeToFire interval and
            // chaseAttacking clear; until then the loop repeats every physics step.
            if (Mathf.Approximately(transform.position.x, position.x))
            {
                if (Mathf.Approximately(transform.position.y, position.y))
                {
                    Debug.Log("GOT THERE");
                    float timeToFire = GetComponent<BulletFireScript>().TimeToFire;
                    GetComponent<BulletFireScript>().InvokeRepeating("Fire", timeToFire, timeToFire);
                    chaseAttacking = false;
                    yield break;
                } 
            }

            yield return new WaitForFixedUpdate();
        }
    }

    private IEnumerator BulletBurstAttackCoroutine()
    {
        attackStartTime = Time.time;
        initialShape = GetComponent<Boss>().CurrentNumberShape;
        yield return new WaitForSeconds(attackWaitTime);
        if (GetComponent<Boss>().CurrentNumberShape != initialShape)
        {
            yield break;
        }

        GetComponent<BulletFireScript>().CancelInvoke("Fire");
        BulletFireScript bulletFireComponent = GetComponent<BulletFireScript>();

        yield return null;

        PlayerChargesBar.RechargeCellBar();

        yield return null;

        // Bullet bursts.
        for (int i = 0; i < BurstTimes; i++)
        {
            for (int j = 0; j < BurstAmount; j++)
            {
                bulletFireComponent.Fire();
                yield return new WaitForSeconds(0.2f);
            }

            yield return new WaitForSeconds(2f);
        }

        // A chase that began during the burst hands firing back when it ends, and one that has
        // already ended restarted it, so firing is restarted once and only outside a chase.
        if (!chaseAttacking)
        {
            float timeToFire = GetComponent<BulletFireScript>().TimeToFire;
            // Cancelling first leaves a single repeating Fire schedule, because InvokeRepeating
            // otherwise adds a second one.
            GetComponent<BulletFireScript>().CancelInvoke("Fire");
            GetComponent<BulletFireScript>().InvokeRepeating("Fire", timeToFire, timeToFire);
        }
    }

    private void PlayerChargesBar_OnRanOutOfCharges(object sender, EventArgs e)
    {
        // The flag is set when the burst starts, not when it ends, and Boss_OnShapeDefeated is the
        // only place that clears it.
        if (!hasBulletBurstBeenFired)
        {
            StartCoroutine(BulletBurstAttackCoroutine());
            hasBulletBurstBeenFired = true; 
        }
        else
        {
            StartCoroutine(ChaseAttackCoroutine());
        }
    }

    /// <summary>
    /// Resets the flag when the first attack was called.
    /// </summary>
    private void Boss_OnShapeDefeated(object sender, EventArgs e)
    {
        hasBulletBurstBeenFired = false;
    }
}
