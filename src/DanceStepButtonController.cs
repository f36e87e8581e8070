/*
 * Sends the sprite shown on a possible-answer button to the level controller, identified by its
 * instance ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class DanceStepButtonController : MonoBehaviour
{
    private PatternsLevelController gameControllerReference;

    public ButtonType buttonType;

    public void OnClickingDanceStep()
    {
        // Clicks on other button types are ignored. The controller must be set first through
        // SetGameControllerReference.
        if (buttonType == ButtonType.PossibleAnswer)
        {
            int instanceId = GetComponent<Image>().sprite.GetInstanceID();
            gameControllerReference.ReceiveAnswerInGC(instanceId);   
        }
    }

    public void SetGameControllerReference(PatternsLevelController controllerInstance)
    {
        gameControllerReference = controllerInstance;
    }
}
