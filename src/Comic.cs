using UnityEngine;

/// <summary>
/// Asset that holds the pages of one comic and how long each page stays on screen.
/// </summary>
[CreateAssetMenu(menuName = "Comic File")]
public class Comic : ScriptableObject
{
    public Sprite[] pages;
    public float secondsPerPage;
}
