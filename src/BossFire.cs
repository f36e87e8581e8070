/*
 * Boss gun whose fire interval and permission to shoot both come from EstimationDifficultyManager.
 */
using UnityEngine;

public class BossFire : BulletFireScript
{
    public override float TimeToFire
    {
        get => EstimationDifficultyManager.instance.BossFireRate;
        // The assigned value is ignored, and the base always receives the manager's current rate.
        set => base.TimeToFire = EstimationDifficultyManager.instance.BossFireRate;
    }

    public override void Fire()
    {
        if (EstimationDifficultyManager.instance.BossCanFire)
        {
            base.Fire();
        }
    }
}
