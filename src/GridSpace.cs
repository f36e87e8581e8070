/*
 * Marks one grid cell as chosen: it shows "O", disables the button and swaps in the given sprite.
 * It then fires the controller's controlPanelPressed handler if one is attached, and ends the
 * controller's turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridSpace : MonoBehaviour
{
	public Button button;
	public Text buttonText;
	public SubitizingLevelController gameController;

    private Sprite buttonOffSprite;

	public GridSpace()
    {

	}
    public void Start()
    {
        buttonOffSprite = GetComponent<Image>().sprite;
    }

    public void SetSpace(Sprite buttonOnSprite)
	{
		buttonText.text = "O";
		button.interactable = false;
		button.GetComponentInParent<Image>().sprite = buttonOnSprite;

        //Raise a class-implemented event in its controller to switch on the time bar slider
        if (gameController.controlPanelPressed != null)
            gameController.controlPanelPressed(gameController, null); //Event Mecanism.
        // EndTurn runs after the handler, so anything listening already sees this cell marked and
        // disabled.
        gameController.EndTurn();
	}
    public void SetGameControllerReference(SubitizingLevelController controller)
    {
        gameController = controller;
    }
}
