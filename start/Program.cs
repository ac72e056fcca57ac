// The start program: plays the Unity player's part for the game in a terminal. Type commands (help lists them).
using System;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Debug.output = s => { if (s.StartsWith("error") || s.StartsWith("exception") || s.StartsWith("alert") || s.StartsWith("open url") || s.StartsWith("store:") || s.StartsWith("share:") || s.StartsWith("ANARITICS")) Console.WriteLine("  (" + s + ")"); };
        var game = new Commands();
        Console.WriteLine("The game has started. Type help for the commands.");
        Console.WriteLine(game.Status());
        while (true)
        {
            Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null) break;
            if (line.Trim() == "quit") { Engine.Pause(true); break; }
            var res = game.Run(line);
            if (res.Length > 0) Console.WriteLine(res);
        }
    }
}
