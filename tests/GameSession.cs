using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the host on a data folder. The engine and the game's static fields are global, so
/// each run starts them afresh, as a new process would.
/// </summary>
public class GameSession
{
    public readonly string dataPath;
    public static StringWriter log = new StringWriter();

    public GameSession(string dataPath = null)
    {
        this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        log = new StringWriter();
        Console.SetError(log);
        Engine.Reset();
        foreach (Type type in typeof(ApplicationModel).Assembly.GetTypes().Where(t => !t.Name.StartsWith("<") && !t.IsGenericTypeDefinition))
        {
            // Collections start new and empty, everything else at its default.
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                Type fieldType = field.FieldType;
                bool collection = typeof(System.Collections.IEnumerable).IsAssignableFrom(fieldType) && fieldType != typeof(string) && !fieldType.IsArray;
                field.SetValue(null, fieldType.IsValueType ? Activator.CreateInstance(fieldType) : collection ? Activator.CreateInstance(fieldType) : null);
            }
        }
        Host.Start(this.dataPath);
    }

    /// <summary>
    /// A new run that opens the level from the story or battle panel and plays until its scene
    /// has run its first frame.
    /// </summary>
    public static GameSession EnterLevel(int levelID, bool battle)
    {
        var game = new GameSession();
        ApplicationModel.achievementsData.achievements["level" + levelID + "Unlocked"].achieved = true;
        game.Click("Start");
        if (battle)
        {
            game.Click("BattleTab");
        }
        game.Click("Level" + levelID);
        game.Do("wait 3");
        while (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex != levelID + 1)
        {
            game.Do("wait 0.02");
        }
        game.Do("wait 0.02");
        return game;
    }

    /// <summary>Plays the commands and returns what the host wrote.</summary>
    public string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
        {
            Host.Execute(command, output);
        }
        return output.ToString();
    }

    public string Show() => Do("show");

    /// <summary>The line of the first active object of that name in the listing.</summary>
    public string Line(string name)
    {
        return Show().Split('\n').Select(l => l.TrimEnd('\r')).FirstOrDefault(l => Regex.IsMatch(l, "^ *" + Regex.Escape(name) + "( |$)"));
    }

    public void Click(string button)
    {
        string output = Do("click " + button);
        Assert.True(output == "", output);
    }
}
