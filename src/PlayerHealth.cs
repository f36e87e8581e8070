/*
 * Keeps the player's health as a float that starts at startingHealth. Each TakeDamage raises
 * playerDamagedEventHandler, subtracts the amount and mirrors the result into healthSlider. The
 * first time health reaches zero or below, it raises PlayerDies through Death.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour
{
    public int startingHealth = 100;
    public float currentHealth;
    public Slider healthSlider;

    public EventHandler PlayerDies;

    /// <summary>
    /// isDead makes PlayerDies fire at most once, while health can keep falling below zero.
    /// </summary>
    bool isDead;
    bool damaged;

    public EventHandler playerDamagedEventHandler;

    void Awake()
    {
        currentHealth = startingHealth;
    }

    private void Start()
    {
        AssignSubscribersToEvents();
    }

    public void TakeDamage(float amount)
    {
        OnPlayerDamaged();

        damaged = true;

        currentHealth -= amount;
        healthSlider.value = currentHealth;

        if (currentHealth <= 0 && !isDead)
        {
            Death();
        }
    }
    
    void Death()
    {
        isDead = true;

        if (PlayerDies != null)
        {
            PlayerDies(this, null);
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.GetComponent<Boss>() != null)
        {
            // Applied on every physics callback while overlapping a Boss collider; from 100 health
            // that is 1000 callbacks to death.
            TakeDamage(0.1f);
        }
    }

    private void AssignSubscribersToEvents()
    {
        playerDamagedEventHandler += EstimationMusicController.instance.EstimationMusicController_OnPlayerDamaged_PlayerHealth;
    }

    protected virtual void OnPlayerDamaged()
    {
        if (playerDamagedEventHandler != null)
        {
            playerDamagedEventHandler(this, null);
        }
    }


}
