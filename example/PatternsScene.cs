using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The Patterns level's scene.
/// </summary>
public static class PatternsScene
{
    public static void Build()
    {
    }
}
