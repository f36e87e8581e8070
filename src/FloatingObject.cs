/*
 * Pushes its Rigidbody2D up or down on every physics step by the Vertical input axis multiplied by
 * forceMagnitud, adding to existing motion.
 */
using UnityEngine;

public class FloatingObject : MonoBehaviour
{
    private Rigidbody2D rb2dComponent;

    public float forceMagnitud;
    public float inclinationOffset;

    // Start is called before the first frame update
    void Start()
    {
        rb2dComponent = GetComponent<Rigidbody2D>();
    }

    void FixedUpdate()
    {
        float yMovement = Input.GetAxis("Vertical");

        Vector2 upMovement = new Vector2(0, yMovement) * forceMagnitud;
        rb2dComponent.AddForce(upMovement);
    }


}
