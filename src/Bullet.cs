using UnityEngine;

public class Bullet : MonoBehaviour
{
    private Rigidbody2D rb2dComponent;

    // ------------------- UNITY METHODS -------------------

    private void Awake()
    {
        rb2dComponent = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Sets velocity of the bullet.
    /// </summary>
    /// <param name="velocityVector">Direction of the movement.</param>
    /// <param name="speed">Speed of the bullet.</param>
    public void SetSpeed(Vector2 velocityVector, float speed)
    {
        Debug.Log("RIGID BODY COMPONENT : " + rb2dComponent);
        // velocityVector is not normalised: (3, 4) at speed 2 gives (6, 8). Fire activates the
        // bullet first, so Awake has already cached the body.
        rb2dComponent.velocity = velocityVector * speed;
    }
}
