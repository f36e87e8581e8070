using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The Subitizing level's scene.
/// </summary>
public static class SubitizingScene
{
    public static void Build()
    {
    }
}
