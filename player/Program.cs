// The start: builds the scenes in code and runs the game on typed commands, printing the
// screen dump after each.
using System;
using System.Globalization;
using UnityEngine;
using UnityHost;

public static class Program
{
    private const string Usage = "commands: click METHOD [ARG] | tap | key NAME | wait SECONDS | quit";

    public static int Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        if (!Begin(args.Length > 0 ? args[0] : "Startup")) return 1;
        Console.Write(Engine.Dump());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            if (Execute(line)) Console.Write(Engine.Dump());
        }
        return 0;
    }

    /// <summary>Registers the scenes and starts at one; false for an unknown scene.</summary>
    public static bool Begin(string scene)
    {
        Scenes.Register();
        if (!Engine.Start(scene)) return false;
        Engine.Settle();
        return true;
    }

    /// <summary>Runs one typed command, then the frames until the screen settles; false when it is not a command.</summary>
    public static bool Execute(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string verb = words.Length > 0 ? words[0] : "";
        if (verb == "click" && words.Length >= 2)
            Engine.Click(words[1], words.Length > 2 ? words[2] : null);
        else if (verb == "tap")
            Engine.Tap();
        else if (verb == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key))
            Engine.Key(key);
        else if (verb == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            Engine.Run(seconds);
        else
        {
            Console.Error.WriteLine(Usage);
            return false;
        }
        Engine.Settle();
        return true;
    }
}
