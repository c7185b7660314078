// The start's main loop (stand-in for Unity's player program): builds "Scene", runs the menu's first frames, then reads typed commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

namespace Player
{
    static class Program
    {
        /// <summary>
        /// Runs the command loop: "--log" turns on echoing, and any other argument prints the usage
        /// and exits (0 for --help or -h, 2 otherwise). Then it registers the scene, runs 5 frames
        /// and answers each input line with "ok" or "error: ...".
        /// </summary>
        static int Main(string[] args)
        {
            // Invariant culture makes number parsing and formatting in commands independent of the
            // machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            foreach (var a in args)
            {
                if (a == "--log") Engine.EchoLog = true;
                else
                {
                    Console.Error.WriteLine("usage: Player [--log]   (--log: echo every Debug message to stderr; else only warnings, errors, exceptions)\n"
                        + "Reads commands from standard input; type 'help' for the list.");
                    return a == "--help" || a == "-h" ? 0 : 2;
                }
            }
            // Without --log, plain Log messages are dropped; warnings, errors and exceptions go to
            // stderr, and exceptions also get their stack trace.
            if (!Engine.EchoLog)
                Application.logMessageReceived += (condition, stackTrace, type) =>
                {
                    if (type == LogType.Log) return;
                    Console.Error.WriteLine($"[{type}] {condition}");
                    if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) Console.Error.WriteLine(stackTrace);
                };

            UnityEngine.Random.InitState(Environment.TickCount); // each run starts from the clock, as Unity's does
            SceneBuilder.Register();
            Commands.RunFrames(5);

            string line;
            bool stop = false;
            // The quit flag is checked before each read, so a command that makes the game quit
            // ends the loop without reading another line.
            while (!Engine.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # get no reply at all.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                // A failing command clears stop and prints one error line. CommandError shows only
                // its message, while other exceptions also show their type name, and the loop goes
                // on.
                try
                {
                    stop = Commands.Run(line);
                    Console.Out.WriteLine("ok");
                }
                catch (CommandError e) { stop = false; Console.Out.WriteLine("error: " + e.Message); }
                catch (Exception e) { stop = false; Console.Out.WriteLine($"error: {e.GetType().Name}: {e.Message}"); }
                if (stop) break;
            }
            // This note appears only when the game asked to quit and no command had already
            // stopped the loop.
            if (Engine.QuitRequested && !stop) Console.Out.WriteLine("quit (the game called Application.Quit)");
            Console.Out.Flush();
            return 0;
        }
    }
}
