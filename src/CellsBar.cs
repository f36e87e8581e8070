using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bar made of up to ten cells that are shown and colored filled or empty as health.
/// </summary>
public class CellsBar : MonoBehaviour
{
    public GameObject cellPrefab;
    public GameObject fillArea;
    public int cellsAmount;

    public Image logoImage;

    protected List<GameObject> cellsList;
    public int filledLevel;
    public Color filledColor;
    public Color emptyColor;

    public int xScale;

    /**
     Functions
    */
    private void Awake()
    {
        // Instantiate 10 cells inside the container
        cellsList = new List<GameObject>();

        // Ten cells are always created, so ResetHealthBar supports 0 to 10 cells; larger values
        // index past the list.
        for (int i = 0; i < 10; i++)
        {
            AddCellToHealthBar();
        }

        SetCellsInactive();
    }

    /// <summary>
    /// Resets the health bar by establishing the new number of cells and filling them all up
    /// </summary>
    /// <param name="newCellsAmount">Quantity of cells the health bar will contain</param>
    public void ResetHealthBar(int newCellsAmount)
    {
        cellsAmount = newCellsAmount;

        // A reset always starts the bar full.
        filledLevel = newCellsAmount;

        for (int i = 0; i < 10; i++)
        {
            if (i < cellsAmount)
            {
                cellsList[i].gameObject.SetActive(true);
                cellsList[i].GetComponent<Image>().color = filledColor;
            }
            else
            {
                cellsList[i].gameObject.SetActive(false);
            }
        }
    }

    private void AddCellToHealthBar()
    {
        var cell = Instantiate(cellPrefab, fillArea.transform);
        cellsList.Add(cell);

        // Set x position of cells
        int lastIndex = cellsList.Count - 1;

        // Each cell moves by its index times xScale: with xScale 20 the fourth cell sits 60 units
        // right.
        cellsList[lastIndex].GetComponent<RectTransform>().Translate(new Vector3(lastIndex * xScale, 0, 0));
    }

    /// <summary>
    /// Removes last cell from the bar
    /// </summary>
    private void RemoveCellFromHealthBar()
    {   
        // Destroys the last cell's object but keeps it in the list.
        Destroy(cellsList[cellsList.Count - 1]);
    }

    /// <summary>
    /// Sets all cells in healthbar as inactive game objects
    /// </summary>
    private void SetCellsInactive()
    {
        for (int i = 0; i < 10; i++)
        {
            cellsList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Empties the highest filled cell; filledLevel must be at least 1 or the index falls below
    /// zero.
    /// </summary>
    public virtual void TakeDamage()
    {
        // Empty a cell
        cellsList[filledLevel - 1].GetComponent<Image>().color = emptyColor;

        filledLevel--;

        Debug.Log("HealthLevel " + filledLevel);
    }

    // Update is called once per frame
    protected virtual void Update()
    {

    }
}
