/*
 * Charge bar built on CellsBar that refills one cell per second through a coroutine. It raises
 * ranOutOfChargesEventHandler whenever damage leaves it at zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerChargesBar : CellsBar
{
    public System.EventHandler ranOutOfChargesEventHandler;

    // PRIVATE PROPERTIES

    private bool _rechargingBar = false;

    public bool RechargingBar
    {
        get => _rechargingBar; set => _rechargingBar = value;
    }

    // Recharges bar by one every second automatically, if the bar get fulfilled it stops.
    public void RechargeCellBar()
    {
        StartCoroutine(RechargeCellBarCoroutine());
    }

    public IEnumerator RechargeCellBarCoroutine()
    {
        this.RechargingBar = true;

        while (filledLevel < cellsAmount)
        {
            // A negative level is clamped so that the first cell colored is index 0.
            if (filledLevel < 0)
            {
                filledLevel = 0;
            }

            cellsList[filledLevel].GetComponent<Image>().color = filledColor;
            filledLevel++;

            // Example: with 5 cells at level 3, cell 3 fills at once and cell 4 one second later.
            // Reaching 5 ends the coroutine without a final wait.
            if (filledLevel == cellsAmount)
            {
                this.RechargingBar = false;
                yield break;
            }
            yield return new WaitForSeconds(1f);
        }

        this.RechargingBar = false;
    }

    // EVENTS

    private void OnRanOutOfCharges()
    {
        if (ranOutOfChargesEventHandler != null)
        {
            // The event is raised with null event arguments, so listeners get only the bar as
            // sender.
            ranOutOfChargesEventHandler(this, null);
        }
    }

    // METHODS

    public override void TakeDamage()
    {
        base.TakeDamage();

        if (filledLevel <= 0)
        {
            OnRanOutOfCharges();
        }
    }
}
