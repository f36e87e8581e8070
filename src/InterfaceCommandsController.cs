/*
 * Button handlers: one publishes the button's command to two static fields for other code to read,
 * and the other loads a scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InterfaceCommandsController : MonoBehaviour
{
    public static InterfaceCommand currentGlobalInterfaceCommand = InterfaceCommand.NoCommand;

    public InterfaceCommand interfaceCommand;

    public void OnInterfaceCommandsButtonClick()
    {
        PatternsLevelController.interfaceCommandToExecute = interfaceCommand;
        currentGlobalInterfaceCommand = interfaceCommand;
    }

    public void SwitchLevel(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
