/*
 * The first instance to run Awake becomes the shared static instance, and the boss code reads its
 * tuning through it. The properties only return the inspector fields, so a value changed in a
 * field is seen on the next read.
 */
using UnityEngine;

/// <summary>
/// Holds the estimation level's difficulty values, set in the inspector, for the boss and its
/// attacks.
/// </summary>
public class EstimationDifficultyManager : MonoBehaviour
{
    public static EstimationDifficultyManager instance;

    [Header("Boss Fire")]
    public float bossFireRate = 1f;
    public bool bossCanFire = true;

    [Header("Boss Attacks")]
    public float chaseAttackTime = 5f;
    public float chaseSpeed = 3f;
    public int burstAmount = 5;
    public int burstTimes = 3;

    [Header("Boss Movement")]
    public float innerBreakDistance = 5f;

    public float BossFireRate { get { return bossFireRate; } }
    public bool BossCanFire { get { return bossCanFire; } }
    public float ChaseAttackTime { get { return chaseAttackTime; } }
    public float ChaseSpeed { get { return chaseSpeed; } }
    public int BurstAmount { get { return burstAmount; } }
    public int BurstTimes { get { return burstTimes; } }
    public float InnerBreakDistance { get { return innerBreakDistance; } }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A duplicate removes only this component and leaves its GameObject in place, so
            // `instance` keeps pointing at the first one.
            Destroy(this);
        }
    }
}
