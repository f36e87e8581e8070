using System;
using System.IO;

/// <summary>
/// Starts the game with its data folder (the first argument, or one under the user's local data
/// folder) and plays the commands read from standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = args.Length > 0 ? args[0]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MathsGame");
        Host.Start(dataPath);

        string line;
        while ((line = Console.ReadLine()) != null && Host.Execute(line, Console.Out))
        {
        }
    }
}
