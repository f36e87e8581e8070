using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Static store for level profiles and saved player progress. LoadAllPersistedData must run before
/// anything else here, because every load method walks gameLevelsList.
/// </summary>
public class ApplicationModel : MonoBehaviour
{
    // File Path For Serialization
    private const string GAME_RECORDS_PATH = "/MT_gameRecords.dat";
    private const string GAME_STARS_RATINGS_PATH = "/MT_gameStarsRatings.dat";
    private const string GAME_ACHIEVEMENTS_PATH = "/MT_gameAchievements.dat";

    public static List<LevelProfile> gameLevelsList;
    public static Dictionary<int, LevelProfile> levelProfilesDictionary;

    // ****************************************************************
    // SERIALIZABLE DATA (PLAYER STATISTICS)
    // ****************************************************************
    // RECORDS DATA
    // The best score for each level
    public static Dictionary<int, int> levelsBestScores = new Dictionary<int, int>();

    // STARS RATING DATA
    public static StarsRating subitizingLevelStarsRating;
    public static StarsRating estimationLevelStarsRating;

    /// <summary>
    /// These two start with preset ratings, while the other two keep the enum's default value.
    /// </summary>
    public static StarsRating patternsLevelStarsRating = StarsRating.OneStar;
    public static StarsRating numberMatchesLevelStarsRating = StarsRating.TwoStars;

    // Represents the amount of Stars that a player
    // has got after winning a level
    // Example
    /**[
    *     {
    *         0, StarsRating.TwoStars
    *      },
    *      {
    *         1, StarsRating.ThreeStars
    *      } 
    *  ]*/
    public static Dictionary<int, StarsRating> levelsStarsRatings = new Dictionary<int, StarsRating>();

    // ACHIEVEMENTS DATA
    public static AchievementsData achievementsData;

    // ****************************************************************
    // GAME - OBSERVER OPTIONS STATISTICS
    // ****************************************************************

    public static bool DataHasBeenLoaded { get => dataHasBeenLoaded; }
    /// <summary>
    /// Set only by LoadSerializableData and never reset here, so loading runs at most once.
    /// </summary>
    static bool dataHasBeenLoaded = false;

    // CURRENT PLAYING MODE
    public static PlayingMode PlayingMode { get; set; }

    void Awake()
    {
    }

    // Save Persisted Data

    // Save records
    public static void SaveRecordsData()
    {
        // Saving before loading would write out dictionaries that hold none of the file's values,
        // so the file is read first. This needs gameLevelsList to be set. If entries were added
        // before the load, its Add calls throw on the duplicate keys.
        if (!dataHasBeenLoaded) {
            Debug.LogError("Data had not been loaded yet.");
            LoadSerializableData();
            Debug.Log("Loaded serialazable data");
        }

        // Binary Serializable
        BinaryFormatter bf = new BinaryFormatter();
        // File.Create replaces any existing file.
        FileStream file = File.Create(Application.persistentDataPath + GAME_RECORDS_PATH);

        // Put the data we want to save in a different class
        RecordsData data = new RecordsData
        {
            // Update all the data that we want to save
            levelsBestScores = levelsBestScores
        };

        // Start serializer
        bf.Serialize(file, data);
        file.Close();
    }

    // Save stars ratings
    public static void SaveStarsRatingData()
    {
        if (!dataHasBeenLoaded)
        {
            Debug.LogError("Data had not been loaded yet.");
            LoadSerializableData();
            Debug.Log("Loaded serialazable data");
        }

        // Binary Serializable
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + GAME_STARS_RATINGS_PATH);

        // Put the data we want to save in a different class
        StarsRatingData data = new StarsRatingData
        {
            // Update all the data that we want to save
            levelsStarsRatings = levelsStarsRatings
        };

        // Start serializer
        bf.Serialize(file, data);
        file.Close();
    }

    /// <summary>
    /// Only AchievementsData has a file path of its own here.
    /// </summary>
    public static void SaveData<TData>(TData objectToSave) where TData : Data, new()
    {
        if (!dataHasBeenLoaded)
        {
            Debug.LogError("Data had not been loaded yet.");
            LoadSerializableData();
            Debug.Log("Loaded serialazable data");
        }

        // Dynamic programming implementation where we initialize
        // the instance and identity of the data to be loaded depending
        // on it actual type
        string selectedPath = null;
        // Exact type match, so a subclass of AchievementsData does not get this path.
        if (typeof(TData) == typeof(AchievementsData))
        {
            selectedPath = GAME_ACHIEVEMENTS_PATH;
        }

        // Binary Serializable
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + selectedPath);

        // NOTE: you should put each object we want to save into a different class,
        // otherwise, the file cannot be serialized of deserialized

        // Start serializer
        bf.Serialize(file, objectToSave);
        file.Close();
    }

    public static void LoadSerializableData()
    {
        if (!dataHasBeenLoaded)
        {
            LoadRecordsData();
            LoadStarsRatingData();
            LoadData<AchievementsData>(ref achievementsData);

            // Set only after all three loads return. An exception rethrown by one of them leaves
            // the flag false.
            dataHasBeenLoaded = true;

            Debug.Log("All Serializable Data Has Been Load"); // [LOG]
        }
        else
        {
            Debug.LogError("WARNING: Attempt of loading serializable data when it had already been loaded.");
        }
    }

    public static void LoadRecordsData()
    {
        // Every level in gameLevelsList always ends up with an entry, read from the file or
        // defaulting to 0.
        if (File.Exists(Application.persistentDataPath + GAME_RECORDS_PATH))
        {
            // Binary Serializable
            BinaryFormatter bf = new BinaryFormatter { Binder = new SaveDataBinder() };
            FileStream file = File.Open(Application.persistentDataPath + GAME_RECORDS_PATH, FileMode.Open);

            // Get the information saved from another data class
            RecordsData data = null;

            // Check that the file is not going to cause issue by deserialization
            try
            {
                data = (RecordsData)bf.Deserialize(file);
                file.Close();

                Debug.Log("File serialization was possible. Records Data."); // [LOG]
            }
            catch (SerializationException e)
            {
                // This includes the SerializationException thrown by SaveDataBinder for an unknown
                // type. The broken file is deleted and every level falls back to 0; the next save
                // recreates the file.
                Debug.LogError("Serialization Exception. Data file will be deleted and recreated");

                Debug.LogException(e);

                // Prepare to delete and catch up the file
                file.Close();
                File.Delete(Application.persistentDataPath + GAME_RECORDS_PATH);

                // Initialize updated data
                data = null;
            }
            catch (Exception e)
            {
                // Any other failure is rethrown after the stream is closed.
                Debug.LogError("Exception while Loading Records Data");
                Debug.LogException(e);

                file.Close();
                throw (e);
            }

            // Initialize and update all the values to use (ALWAYS)
            for (int i = 0; i < gameLevelsList.Count; i++)
            {
                // Initialize the best score of each level
                // in the dictionary
                int key = gameLevelsList[i].levelID;

                Debug.Log("Initializing best score for level (ID) " + key); // [LOG]

                // Saved scores for levels that are not in gameLevelsList are dropped.
                if (data != null && data.levelsBestScores != null && data.levelsBestScores.ContainsKey(key))
                {
                    Debug.Log("LEVEL BEST SCORE: " + data.levelsBestScores[key]);
                    Debug.Log("Assigning best score (" + data.levelsBestScores[key] + "for level (ID) " + key); // [LOG]
                    // Add rather than the indexer, so a key that is already present throws instead
                    // of being overwritten.
                    levelsBestScores.Add(key, data.levelsBestScores[key]);
                }
                else
                {
                    levelsBestScores.Add(key, 0);
                }
            }
        }
        else
        {
            // No file yet: every level starts at 0.
            for (int i = 0; i < gameLevelsList.Count; i++)
            {
                int key = gameLevelsList[i].levelID;

                levelsBestScores.Add(key, 0);
            }
        }
    }

    /// <summary>
    /// Same scheme as LoadRecordsData, with ZeroStars as the default rating.
    /// </summary>
    public static void LoadStarsRatingData()
    {
        if (File.Exists(Application.persistentDataPath + GAME_STARS_RATINGS_PATH))
        {
            BinaryFormatter bf = new BinaryFormatter { Binder = new SaveDataBinder() };
            FileStream file = File.Open(Application.persistentDataPath + GAME_STARS_RATINGS_PATH, FileMode.Open);

            StarsRatingData data = null;

            try
            {
                data = (StarsRatingData)bf.Deserialize(file);
                file.Close();

                Debug.Log("File serialization was possible. Stars Ratings Data.");
            }
            catch (SerializationException e)
            {
                Debug.LogError("Serialization Exception. Data file will be deleted and recreated");
                Debug.LogException(e);

                file.Close();
                File.Delete(Application.persistentDataPath + GAME_STARS_RATINGS_PATH);

                // Initialize updated data
                data = null;
            }
            catch (Exception e)
            {
                Debug.LogError("Exception while Stars Ratings Data");
                Debug.LogException(e);

                file.Close();
                throw (e);
            }

            // Initialize and update all the values to use (ALWAYS)
            for (int i = 0; i < gameLevelsList.Count; i++)
            {
                int key = gameLevelsList[i].levelID;

                Debug.Log("Initializing stars rating for level (ID) " + key); // [LOG]

                if (data != null && data.levelsStarsRatings != null && data.levelsStarsRatings.ContainsKey(key))
                {
                    levelsStarsRatings.Add(key, data.levelsStarsRatings[key]);
                }
                else
                {
                    levelsStarsRatings.Add(key, StarsRating.ZeroStars);
                }
            }
        }
        else
        {
            for (int i = 0; i < gameLevelsList.Count; i++)
            {
                int key = gameLevelsList[i].levelID;
                levelsStarsRatings.Add(key, StarsRating.ZeroStars);
            }
        }
    }

    /// <summary>
    /// Takes a ref so the caller's static field is replaced. It is never left null when the method
    /// returns normally.
    /// </summary>
    private static void LoadData<TData>(ref TData objectToInitialize) where TData : Data, new()
    {
        // Dynamic programming implementation where we initialize
        // the instance and identity of the data to be loaded depending
        // on it actual type
        string selectedPath = null;
        if (typeof(TData) == typeof(AchievementsData))
        {
            selectedPath = GAME_ACHIEVEMENTS_PATH;
        }

        if (File.Exists(Application.persistentDataPath + selectedPath))
        {
            // Start Deserializable
            BinaryFormatter bf = new BinaryFormatter { Binder = new SaveDataBinder() };
            FileStream file = File.Open(Application.persistentDataPath + selectedPath, FileMode.Open);

            // Get the information saved from another data class
            TData data = null;

            // Check that the file is not going to cause issue by deserialization
            try
            {
                data = (TData)bf.Deserialize(file);
                file.Close();

                Debug.Log($"File serialization was possible. {typeof(TData)}"); // [LOG]
            }
            catch (SerializationException e)
            {
                Debug.LogError("Serialization Exception. Data file will be deleted and recreated");
                Debug.LogException(e);

                // Prepare to delete and catch up the file
                file.Close();
                File.Delete(Application.persistentDataPath + selectedPath);

                // Initialize updated data
                data = null;
            }
            catch (EndOfStreamException e)
            {
                Debug.LogError("END OF STREAM EXCEPTION");
                Debug.LogException(e);

                // Prepare to delete and catch up the file
                file.Close();
                File.Delete(Application.persistentDataPath + selectedPath);

                // Initialize updated data
                data = null;
            }
            catch (Exception e)
            {
                Debug.LogError($"Fatal Exception while loading {typeof(TData)}");
                Debug.LogException(e);
                file.Close();
                throw (e);
            }

            // Covers a deleted file and a file that deserialized to null.
            if (data == null)
            {
                data = new TData();
                data.InitializeDataForTheFirstTime();
            }

            objectToInitialize = data;
        }
        else
        {
            objectToInitialize = new TData();
            objectToInitialize.InitializeDataForTheFirstTime();
        }
    }

    // METHODS
    public static void LoadLevelProfiles(List<LevelProfile> levelProfilesList)
    {
        // Keeps the caller's list by reference. Later changes to it show up in gameLevelsList but
        // not in levelProfilesDictionary.
        gameLevelsList = levelProfilesList;

        // Now the data dictionary is loaded we can initialize
        // the items in values
        levelProfilesDictionary = new Dictionary<int, LevelProfile>();

        for (int i = 0; i < gameLevelsList.Count; i++)
        {
            int key = gameLevelsList[i].levelID;
            // Throws on a duplicate levelID.
            levelProfilesDictionary.Add(key, gameLevelsList[i]);
        }
    }

    /// <summary>
    /// Profiles have to come first, because the data loads build one entry per listed level.
    /// </summary>
    public static void LoadAllPersistedData(List<LevelProfile> levelProfilesList)
    {
        LoadLevelProfiles(levelProfilesList);
        LoadSerializableData();
    }
}

/// <summary>
/// Field names and types are part of the file format. Old files whose fields no longer match fail
/// to load, and the load path then deletes them.
/// </summary>
[Serializable]
class RecordsData
{
    // The best score for each level
    public Dictionary<int, int> levelsBestScores = new Dictionary<int, int>();
}

[Serializable]
class StarsRatingData
{
    // Represents the amount of Stars that a player
    // has got after winning a level
    // Example
    /**[
    *     {
    *         0, StarsRating.TwoStars
    *      },
    *      {
    *         1, StarsRating.ThreeStars
    *      } 
    *  ]*/
    public Dictionary<int, StarsRating> levelsStarsRatings = new Dictionary<int, StarsRating>();
}

/// <summary>
/// Lets the save files build only the types that the game writes to them; any other type ends
/// the load as a broken file. Assembly names are left out of the match, as the formatter writes
/// the collections under their older assembly's name.
/// </summary>
class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Every type in a save file's object graph must be listed here, including dictionary entries
    /// and comparers. A file holding an unlisted type is deleted on load.
    /// </summary>
    static readonly Type[] savedTypes =
    {
        typeof(RecordsData), typeof(StarsRatingData), typeof(AchievementsData), typeof(Achievement), typeof(StarsRating),
        typeof(Dictionary<int, int>), typeof(KeyValuePair<int, int>), EqualityComparer<int>.Default.GetType(),
        typeof(Dictionary<int, StarsRating>), typeof(KeyValuePair<int, StarsRating>),
        typeof(Dictionary<string, Achievement>), typeof(KeyValuePair<string, Achievement>),
        // The string keys' comparer is saved as the generic one that the int keys use.
        EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition().MakeGenericType(typeof(string))
    };

    /// <summary>
    /// Matches on the type name alone; assemblyName is ignored.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        string name = WithoutAssemblies(typeName);
        foreach (Type savedType in savedTypes)
        {
            if (WithoutAssemblies(savedType.FullName) == name)
            {
                return savedType;
            }
        }

        throw new SerializationException("The file holds a type that the game doesn't save: " + typeName);
    }

    static string WithoutAssemblies(string typeName)
    {
        // Drops every ", …" run up to the next ']'. For example, "Dictionary`2[[System.Int32,
        // mscorlib],[System.Int32, mscorlib]]" becomes
        // "Dictionary`2[[System.Int32],[System.Int32]]", and "RecordsData, Assembly-CSharp"
        // becomes "RecordsData".
        return Regex.Replace(typeName, @", [^\]]*", "");
    }
}
