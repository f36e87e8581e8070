/*
 * Builds the four level profiles the first time LevelProfiles is read and returns that same list
 * on every later read, so all callers share the same profile and comic instances; Profile(levelID)
 * looks one up by its 1-based ID.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The project's shared assets (level profiles and their comics), made once like imported assets.
/// </summary>
public static class Assets
{
    static List<LevelProfile> levelProfiles;

    public static List<LevelProfile> LevelProfiles
    {
        get
        {
            if (levelProfiles == null)
            {
                levelProfiles = new List<LevelProfile>
                {
                    Profile(1, "Patterns", 2),
                    Profile(2, "Subitizing", 3),
                    Profile(3, "NumberMatches", 4),
                    Profile(4, "Estimation", 5),
                };
            }
            return levelProfiles;
        }
    }

    public static LevelProfile Profile(int levelID)
    {
        // IDs start at 1: Profile(1) reads index 0 (Patterns) and Profile(4) reads index 3
        // (Estimation), while 0 or 5 throws ArgumentOutOfRangeException.
        return LevelProfiles[levelID - 1];
    }

    static LevelProfile Profile(int id, string name, int buildIndex)
    {
        LevelProfile profile = ScriptableObject.CreateInstance<LevelProfile>();
        profile.name = name;
        profile.levelID = id;
        profile.levelName = name;
        profile.levelBuildIndex = buildIndex;
        // Every profile gets a two-page comic at 1.5 s a page, named after the level, e.g.
        // "Subitizing intro comic" with pages "Subitizing intro comic page 1" and "... page 2".
        profile.levelIntroductoryComic = Comic(name + " intro comic", 2, 1.5f);
        return profile;
    }

    public static Comic Comic(string name, int pages, float secondsPerPage)
    {
        Comic comic = ScriptableObject.CreateInstance<Comic>();
        comic.name = name;
        comic.secondsPerPage = secondsPerPage;
        comic.pages = new Sprite[pages];
        for (int i = 0; i < pages; i++)
        {
            comic.pages[i] = SceneBuilder.Sprite(name + " page " + (i + 1));
        }
        return comic;
    }
}
