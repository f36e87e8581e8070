using UnityEngine;

public class BossDamageCollider : MonoBehaviour
{
    // PRIVATE COMPUTED PROPERTIES
    private Boss Boss => EstimationLevelController.instance.bossReference;

    /// <summary>
    /// Only player bullets count; boss bullets carry the "BossBullet" tag. With one cell or less
    /// left, the boss switches shape instead of losing that cell.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        // The collider has been fired by a bullet
        if (other.GetComponent<Bullet>() != null && !other.CompareTag("BossBullet"))
        {
            // If the boss is close to being dead
            // we should change its shape first before the shield reaches its end
            if (Boss.bossHealthBar.filledLevel <= 1)
            {
                Boss.SwitchNumberShape(true);
            }
            else
            {
                Boss.bossHealthBar.TakeDamage();
                // Here we update the state of BossNumberShapeBar
                // immediately after taking damage
                Boss.OnBossDamaged();
            }
        }
    }
}
