/*
 * Reads optional --prefs and --seed arguments, loads prefs and seeds the random generator before
 * launching the scene, passes each standard-input line to the scene until input ends, then saves
 * prefs back to the same path.
 */
using System;
using UnityEngine;

// Runs the game on the engine stand-in: one command a line on standard input (see README.md).
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = Option(args, "--prefs");
        string seed = Option(args, "--seed");
        if (prefs != null)
        {
            Host.LoadPrefs(prefs);
        }
        if (seed != null)
        {
            UnityEngine.Random.InitState(int.Parse(seed));
        }
        Scene.Launch();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Scene.Run(line);
        }
        if (prefs != null)
        {
            Host.SavePrefs(prefs);
        }
    }

    static string Option(string[] args, string name)
    {
        int i = Array.IndexOf(args, name);
        // An option given last with no value after it returns null, the same as an absent option.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
    }
}
