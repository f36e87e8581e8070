using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BulletFireScript : MonoBehaviour
{
    public bool automaticFiring;
    public float xVelocity;
    public float yVelocity;
    public float speed;
    public GameObject bulletPrefab;
    /// <summary>
    /// The pool size caps how many player bullets can be in flight at once.
    /// </summary>
    public int amountToPool = 20;

    private List<GameObject> bulletsPool;

    public virtual float TimeToFire { get; set; } = 0.5f;

    public PlayerChargesBar bulletChargesBar;
    public int bulletCharges;

    public EventHandler bulletFiredEventHandler;

    public bool useBulletChargesBar = true;

    private void Start()
    {
        // Create a list which will contain all the instantiated bullets.
        bulletsPool = new List<GameObject>();

        // Bullets will be inactive before the game starts.
        for (int i = 0; i < amountToPool; i++)
        {
            // Instantiate a new Bullet and deactivate it.
            GameObject Bullet = Instantiate(bulletPrefab);
            Bullet.SetActive(false);
            bulletsPool.Add(Bullet);
        }

        if (automaticFiring)
        {
            // Fire is invoked by name, and EnemyAttack cancels and restarts it with the same
            // string, so renaming the method breaks both. The interval is read only once here.
            InvokeRepeating("Fire", TimeToFire, TimeToFire);

        }

        AssignSubscribersToEvents();
    }

    public virtual void Fire()
    {
        // Firing is gated by the bar's filledLevel, not by bulletCharges. bulletCharges only stays
        // in step through the decrement below.
        if (useBulletChargesBar)
        {
            // Can't fire without bullets nor is being recharged.
            if (bulletChargesBar.filledLevel <= 0 || bulletChargesBar.RechargingBar)
            {
                Debug.Log("useBulletChargesBar " + useBulletChargesBar);
                return;
            }
        }

        // If every pooled bullet is still active, nothing spawns, yet a charge is still spent
        // below.
        for (int i = 0; i < bulletsPool.Count; i++)
        {
            if (!bulletsPool[i].activeInHierarchy)
            {   
                // Bullet fired event.
                OnBulletFired();

                // Spawn bullets at the position of the sprite.
                bulletsPool[i].transform.position = transform.position;

                // Activate object.
                bulletsPool[i].SetActive(true);

                // Reset speed of the recently instantiated bullet.
                print("RESET SPEED AND FIRE");

                Debug.Log(bulletsPool[i].GetComponent<Bullet>());
                Vector2 direction = new Vector2(xVelocity, yVelocity);
                Debug.Log(direction);
                Debug.Log(speed);
                // The bullet was activated above, so Bullet.Awake has cached its body before
                // SetSpeed.
                bulletsPool[i].GetComponent<Bullet>().SetSpeed(direction, speed);
                break;
            }
        }

        // Sperm cells have been used.
        if (useBulletChargesBar)
        {
            bulletCharges--;
            bulletChargesBar.TakeDamage();
        }
    }

    /// <summary>
    /// Resets the available charges of the player to the specified amount of charges.
    /// </summary>
    /// <param name="charges">Number of bullets the player will have at its disposal</param>
    public void ResetPlayerCharges(int charges)
    {
        // The same count also sets the number of cells in the bar.
        bulletCharges = charges;
        bulletChargesBar.ResetHealthBar(bulletCharges);
    }

    private void Update()
    { 
    }

    private void AssignSubscribersToEvents()
    {
        bulletFiredEventHandler += EstimationMusicController.instance.EstimationMusicController_OnBulletFired_BulletFireScript;
    }

    protected virtual void OnBulletFired()
    {
        if (bulletFiredEventHandler != null)
        {
            bulletFiredEventHandler(this, null);
        }
    }
}
