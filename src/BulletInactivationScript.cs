/*
 * Deactivates its object five seconds after each enable; an earlier disable cancels the pending
 * call, so reuse restarts the timer.
 */
using UnityEngine;

public class BulletInactivationScript : MonoBehaviour
{
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    void OnEnable()
    {
        Invoke("Inactive", 5f);
    }

    public void Inactive()
    {
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
