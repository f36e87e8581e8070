/*
 * Hides this object as soon as it collides with anything that has a Bullet component.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.GetComponent<Bullet>() != null)
        {
            gameObject.SetActive(false);
        }
    }

}
