/*
 * Every half second, after a half-second delay, takes a bullet from the shared ObjectPooler,
 * activates it and sends it left at one unit per second.
 */
using UnityEngine;

public class BossBulletFire : MonoBehaviour {

    // Use this for initialization
    void Start () {

        InvokeRepeating("BossFire", 0.5f, 0.5f);
    }

    void BossFire()
    {
        GameObject bullet = ObjectPooler.currentInstance.GetPooledObject();
        bullet.SetActive (true);
        bullet.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 0);
    }

	
	
	
}
