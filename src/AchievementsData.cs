/*
 * Holds achievement flags in a dictionary keyed by the tag constants below. First-time setup seeds
 * all five entries, and only the first level starts as achieved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class AchievementsData : Data
{
    public const string LEVEL1_UNLOCKED = "level1Unlocked";
    public const string LEVEL2_UNLOCKED = "level2Unlocked";
    public const string LEVEL3_UNLOCKED = "level3Unlocked";
    public const string LEVEL4_UNLOCKED = "level4Unlocked";
    public const string MATT_WILL_RETURN_UNLOCKED = "mattWillReturnUnlocked";

    public Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

    public override void InitializeDataForTheFirstTime()
    {
        base.InitializeDataForTheFirstTime();
        // Dictionary.Add throws on a key that already exists, so this setup can run only once per
        // instance.
        achievements.Add(LEVEL1_UNLOCKED, new Achievement(LEVEL1_UNLOCKED, true));
        achievements.Add(LEVEL2_UNLOCKED, new Achievement(LEVEL2_UNLOCKED, false));
        achievements.Add(LEVEL3_UNLOCKED, new Achievement(LEVEL3_UNLOCKED, false));
        achievements.Add(LEVEL4_UNLOCKED, new Achievement(LEVEL4_UNLOCKED, false));
        achievements.Add(MATT_WILL_RETURN_UNLOCKED, new Achievement(MATT_WILL_RETURN_UNLOCKED, false));
    }
}

[Serializable]
public class Achievement
{
    public string achievementTag;
    public bool achieved;

    public Achievement(string tag, bool value)
    {
        achievementTag = tag;
        achieved = value;
    }
}
