/*
 * A FlexibleUI element holding pattern buttons. Its skinning is entirely the base class's.
 */
using UnityEngine;
using UnityEngine.UI;

public class SOPattern : FlexibleUI 
{
    public Button[] patternButtonsArray;

    protected override void OnSkinUI()
    {
        base.OnSkinUI();
    }
}
