/*
 * Keeps a shield bobbing around a height relative to the boss by flipping its gravity. It also
 * deactivates player bullets that touch it.
 */
using UnityEngine;

public class EvasiveShield : MonoBehaviour
{
    private Rigidbody2D rb2dComponent;
    public Transform bossTransform;
    public float shieldVerticalOffset;

    private void Start()
    {
        rb2dComponent = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // Above the boss height plus the offset, gravity pulls the shield down; below that line it
        // pushes up, so the shield oscillates around the line.
        if (rb2dComponent.position.y > bossTransform.position.y + shieldVerticalOffset)
        {
            rb2dComponent.gravityScale = 10f;
        }
        else
        {
            rb2dComponent.gravityScale = -10f;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.GetComponent<Bullet>() != null && !other.CompareTag("BossBullet"))
        {
            other.GetComponent<BulletInactivationScript>().Inactive();
        }
    }
}
