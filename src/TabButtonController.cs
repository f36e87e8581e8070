/*
 * Tab button in the levels menu. Clicking it tints the shared background with the tab's own color,
 * hides LevelsMenuController's active panel, and shows and records this tab's panel. It then
 * reports the move, and ActivePanel later decides the playing mode. RotateScreen applies the
 * chosen orientation.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonController : MonoBehaviour {

    Color tabColor;
    public Image backgroundPanel;
    public GameObject tabPanel;
    public ScreenOrientation screenOrientation;

    public void OnClickTab()
    {
        
        tabColor = GetComponent<Image>().color;

        backgroundPanel.color = tabColor;

        string previousScreen = LevelsMenuController.instance.ActivePanel.name;

        LevelsMenuController.instance.ActivePanel.SetActive(false);
        tabPanel.SetActive(true);
        LevelsMenuController.instance.ActivePanel = tabPanel;

        string actualScreen = LevelsMenuController.instance.ActivePanel.name;

        AnalyticsUtilities.ReportStandardEvent_ScreenVisit(actualScreen, previousScreen);

    }

    public void RotateScreen()
    {
        Screen.orientation = screenOrientation;
    }
}
