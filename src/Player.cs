/*
 * Takes 10 health from the attached PlayerHealth when hit by a bullet tagged "BossBullet"; other
 * bullets are ignored.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        var bullet = other.GetComponent<Bullet>();

        if (bullet != null)
        {
            if (other.CompareTag("BossBullet"))
            {
                this.GetComponent<PlayerHealth>().TakeDamage(10f);
            }
        }

    }
}
