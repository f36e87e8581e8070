using UnityEngine;

/// <summary>
/// Has no behaviour. EnemyAttack only fetches it from the player object.
/// </summary>
public class EnemyHealth : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
