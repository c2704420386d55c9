// The start: builds the game, loads "Main Menu" and plays the commands typed on standard input.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The data directory defaults to a saves folder three levels above the binary. --data and
    /// --seed each take the next argument, and a flag given last without a value is ignored.
    /// </summary>
    public static void Main(string[] args)
    {
        string dataDir = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "saves"));
        int seed = 0;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") dataDir = Path.GetFullPath(args[++i]);
            else if (args[i] == "--seed") seed = int.Parse(args[++i]);
        }

        var game = new Game(dataDir, seed);
        // When input comes from a file or a pipe, each non-blank command is echoed, so the output
        // reads as a transcript.
        bool echo = Console.IsInputRedirected;
        string line;
        while (!game.Over && (line = Console.ReadLine()) != null)
        {
            if (echo && line.Trim().Length > 0) Console.WriteLine("> " + line.Trim());
            string output;
            // A throwing command prints the exception type, its message and the method at the top
            // of its trace, and the loop goes on.
            try { output = game.Run(line); }
            catch (Exception e)
            {
                var at = new System.Diagnostics.StackTrace(e).GetFrame(0)?.GetMethod();
                output = "error: " + e.GetType().Name + ": " + e.Message + (at != null ? " (in " + at.DeclaringType?.Name + "." + at.Name + ")" : "");
            }
            if (output.Length > 0) Console.WriteLine(output);
        }
        if (EngineHost.QuitRequested) Console.WriteLine("the game has quit");
    }
}
