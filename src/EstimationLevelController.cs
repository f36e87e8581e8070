using UnityEngine;

/// <summary>
/// Controller of the estimation level. It holds the references that the boss, its attacks and
/// its damage collider read.
/// </summary>
public class EstimationLevelController : MonoBehaviour
{
    public static EstimationLevelController instance;

    [Header("GO references")]
    public Boss bossReference;
    public GameObject playerReference;
    public ProgressWheel progressWheel;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this);
        }
    }
}
