using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// The NumberMatches level's scene.
/// </summary>
public static class NumberMatchesScene
{
    public static void Build()
    {
    }
}
