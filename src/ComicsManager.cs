using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays comics page by page on a screen image. The coroutines run on the caller's component, so
/// it must stay active until they end.
/// </summary>
public static class ComicsManager
{
    /// <summary>
    /// Shows the comic screen, each page in turn, then hides the screen.
    /// </summary>
    public static IEnumerator PlayComic(Comic comic, Image comicsScreen)
    {
        yield return PlayComicAndFreeze(comic, comicsScreen);
        comicsScreen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as PlayComic, but the last page stays up.
    /// </summary>
    public static IEnumerator PlayComicAndFreeze(Comic comic, Image comicsScreen)
    {
        comicsScreen.gameObject.SetActive(true);

        foreach (Sprite page in comic.pages)
        {
            comicsScreen.sprite = page;
            yield return new WaitForSeconds(comic.secondsPerPage);
        }
    }

    /// <summary>
    /// Plays the comic, then shows the loading screen and its progress until the scene is loaded.
    /// </summary>
    public static IEnumerator PlayComicAndLoadSceneAsync(Comic comic, int sceneBuildIndex, Image comicsScreen, Image loadingScreen, Text loadingText)
    {
        yield return PlayComic(comic, comicsScreen);

        loadingScreen.gameObject.SetActive(true);
        AsyncOperation loadingOperation = SceneManager.LoadSceneAsync(sceneBuildIndex);

        while (!loadingOperation.isDone)
        {
            loadingText.text = "Loading " + (int)(loadingOperation.progress * 100) + "%";
            yield return null;
        }
    }
}
