/*
 * Tracks the one open parents' portal panel in static state. Switching hides the previous panel
 * and raises ParentPortalPanelSwitched with the new panel as sender, so tabs can recolor. It then
 * reports the screen change. Showing the new panel is left to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentsPortalController : MonoBehaviour {

    static Image currentParentsPortalPanel;

    public static System.EventHandler ParentPortalPanelSwitched;

    public static void SwitchCurrentPanel(Image newCurrentPanel)
    {

        string oldPanelTitle = null;

        if (currentParentsPortalPanel != null)
        {
            currentParentsPortalPanel.gameObject.SetActive(false);

            oldPanelTitle = currentParentsPortalPanel.name;
        }

        currentParentsPortalPanel = newCurrentPanel;

        string currentPanelTitle = currentParentsPortalPanel.name;

        if (ParentPortalPanelSwitched != null)
        {
            ParentPortalPanelSwitched(currentParentsPortalPanel, null);
        }

        AnalyticsUtilities.ReportStandardEvent_ScreenVisit(currentPanelTitle, oldPanelTitle);

    }


}
