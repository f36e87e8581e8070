/*
 * Applies subclass styling through OnSkinUI on Awake, and every frame inside the editor for a live
 * preview.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FlexibleUI : MonoBehaviour
{
    protected virtual void OnSkinUI() {}

    public virtual void Awake()
    {
        OnSkinUI();
    }
        
    public virtual void Update()
    {
        if (Application.isEditor)
        {
            OnSkinUI();
        }
    }
}
