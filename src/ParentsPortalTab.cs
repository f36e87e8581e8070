using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tab button for one parents' area panel. It highlights itself when its panel is selected and
/// resets its colour when another panel is.
/// </summary>
public class ParentsPortalTab : MonoBehaviour {

    public Image linkedPanel;
    public bool mainPanel;

    public Color normalColor;
    public Color selectedColor;

    // Subscribes each time the parents' area opens, as OnDisable unsubscribes when it closes.
    void OnEnable()
    {
        ParentsPortalController.ParentPortalPanelSwitched += OnPanelSwitched;
    }

    public void Start()
    {
        // The main tab opens its panel at start. Every other tab hides its own panel.
        if (mainPanel)
        {
            ActiveLinkedPanel();
        }
        else
        {
            linkedPanel.gameObject.SetActive(false);
            GetComponent<Button>().image.color = normalColor;
        }
    }

    /// <summary>
    /// The switch comes first: it hides the old panel and resets the other tabs. Activating
    /// afterwards keeps this panel visible even when it was already the current one.
    /// </summary>
    public void ActiveLinkedPanel()
    {
        ParentsPortalController.SwitchCurrentPanel(linkedPanel);
        linkedPanel.gameObject.SetActive(true);
        GetComponent<Button>().image.color = selectedColor;
    }

    void OnPanelSwitched(object sender, System.EventArgs e)
    {
        if ((Image)sender != linkedPanel)
        {
            GetComponent<Button>().image.color = normalColor;
        }
    }

    void OnDisable()
    {
        //When unsubscribing, i.e. not needing anymore to call the listener  method
        ParentsPortalController.ParentPortalPanelSwitched -= OnPanelSwitched;
    }

}
