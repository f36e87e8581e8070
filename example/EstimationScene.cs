using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The Estimation level's scene.
/// </summary>
public static class EstimationScene
{
    public static void Build()
    {
    }
}
