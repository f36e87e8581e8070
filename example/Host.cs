/*
 * Drives the scenes from typed commands. Start registers every scene builder, loads the first
 * scene and runs two frames. Each later Execute call parses one line and then does one of these:
 * prints the scene tree, presses a button, sets an input axis, advances time, or tells the caller
 * to stop. Button lookup and the printout both walk ActiveObjects and use Covered, so a button
 * printed as "(button)" is one that click can press.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

/// <summary>
/// Does the Unity player's part: registers the scenes by build index, loads scene 0 and plays the
/// commands show, click, axis, wait and quit.
/// </summary>
public static class Host
{
    public static void Start(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;

        // The order of these calls gives each scene its build index: StartMenu comes first, so
        // LoadScene(0) opens it, then LevelsMenu, then the four levels, in line with the
        // buildIndex values 2 to 5 in Assets.
        Engine.AddScene("StartMenu", MenuScenes.BuildStartMenu);
        Engine.AddScene("LevelsMenu", MenuScenes.BuildLevelsMenu);
        Engine.AddScene("Patterns", PatternsScene.Build);
        Engine.AddScene("Subitizing", SubitizingScene.Build);
        Engine.AddScene("NumberMatches", NumberMatchesScene.Build);
        Engine.AddScene("Estimation", EstimationScene.Build);

        SceneManager.LoadScene(0);
        // Two frames are run, as after a scene-loading click, so the start menu has run its first
        // frame before the first command.
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Plays one command; false once the host should end.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        // Runs of spaces count as one separator; a blank or all-space line does nothing and keeps
        // the host running.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        switch (words[0])
        {
            case "show":
                Show(output);
                break;
            case "click":
                // The rest of the line is the name, so names with spaces work. The first active,
                // interactable, uncovered match in scene and hierarchy order wins, which decides
                // between panels that hold buttons of the same name, such as Restart.
                string name = string.Join(" ", words.Skip(1));
                Button button = ActiveObjects().Select(o => o.GetComponent<Button>())
                    .FirstOrDefault(b => b != null && b.name == name && b.interactable && !Covered(b));
                if (button == null)
                {
                    output.WriteLine("no active button " + name + " can be pressed");
                    break;
                }
                button.onClick.Invoke();
                // A scene loaded by the press shows once its first frame has run.
                if (Engine.Frame())
                {
                    Engine.Frame();
                }
                break;
            case "axis":
                // A missing word throws IndexOutOfRangeException and a malformed number throws
                // FormatException; the decimal point is always a dot, whatever the machine's
                // culture.
                Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "wait":
                Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "quit":
                return false;
            default:
                output.WriteLine("commands: show, click NAME, axis NAME VALUE, wait SECONDS, quit");
                break;
        }
        return true;
    }

    static System.Collections.Generic.IEnumerable<GameObject> ActiveObjects()
    {
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
            {
                // GetComponentsInChildren without includeInactive leaves out inactive objects and
                // lists a parent before its children, so this walks each scene depth first over
                // active objects only.
                foreach (Transform t in root.GetComponentsInChildren<Transform>())
                {
                    yield return t.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Whether a shown full-screen panel is drawn after the button, and so takes its presses, as
    /// the topmost graphic under the pointer does in Unity. A panel's own buttons come after it.
    /// </summary>
    static bool Covered(Button button)
    {
        // The walk runs from the button itself to the end. With the order Start, GameOverPanel,
        // Exit and the panel active, only Start is covered. A button that is absent from the walk
        // counts as uncovered.
        return ActiveObjects().SkipWhile(o => o != button.gameObject).Any(o => o.CompareTag(SceneBuilder.FullScreenPanel));
    }

    /// <summary>Lists the active objects, one a line, with what a player sees of them.</summary>
    public static void Show(TextWriter output)
    {
        // Time is printed with two decimals and a dot, e.g. "time 1.50s", so the output does not
        // depend on culture.
        output.WriteLine("time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s, screen " + Screen.orientation);
        for (int i = 0; i < SceneManager.sceneCount; i++)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            output.WriteLine("[" + scene.name + "]");
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                ShowObject(root, 1, output);
            }
        }
    }

    static void ShowObject(GameObject gameObject, int depth, TextWriter output)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        string line = new string(' ', depth * 2) + gameObject.name;
        foreach (Component component in gameObject.GetComponents<Component>())
        {
            line += Describe(component);
        }
        output.WriteLine(line);
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            ShowObject(gameObject.transform.GetChild(i).gameObject, depth + 1, output);
        }
    }

    static string Describe(Component component)
    {
        switch (component)
        {
            case Text text:
                // Line breaks become spaces so each object stays on one output line; a colour is
                // printed only when it is not white.
                return " \"" + text.text.Replace("\n", " ") + "\"" + (text.color != Color.white ? " " + text.color : "");
            case TextMeshProUGUI tmpText:
                return " \"" + tmpText.text + "\"";
            case Image image:
                return (image.sprite != null ? " [" + image.sprite.name + "]" : "") + (image.color != Color.white ? " " + image.color : "");
            case Button button:
                return !button.interactable ? " (button, locked)" : Covered(button) ? " (button, covered)" : " (button)";
            case Slider slider:
                // At most two decimals are printed and trailing zeros are dropped: 100 prints as
                // "slider 100" and 0.5 as "slider 0.5".
                return " slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture);
            case SpriteRenderer spriteRenderer:
                return " [" + spriteRenderer.sprite?.name + "] at " + spriteRenderer.transform.position;
            // Bodies with a SpriteRenderer already print their position in that case, so this case
            // prints only bodies without one.
            case Rigidbody2D body when body.GetComponent<SpriteRenderer>() == null:
                return " at " + body.transform.position;
            case VideoPlayer video:
                return " video " + video.clip?.name + (video.isPlaying ? " playing " + video.time.ToString("0.0", CultureInfo.InvariantCulture) + "s" : " stopped");
            default:
                return "";
        }
    }
}
