/*
 * Runs the game headless from the command line. Main reads option/value pairs into a key schedule,
 * a frame limit, a seed, a save folder and the frames to dump. It then boots GameHost and steps
 * one frame at a time until the limit or a quit request. Before each step it presses the keys due
 * at that frame and releases the held keys whose time is up. Screens are printed after the step.
 * The final screen is always printed unless it was already printed for that frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The start: dotnet run --project host -- [--keys "120:Return,300:DownArrow*10"] [--frames 900] [--seed 1]
//   [--data DIR] [--screen "300,600"]. A key is an engine KeyCode name pressed at a frame; "*N" holds it N frames.
public static class Program
{
    public static int Main(string[] args)
    {
        var keys = new Dictionary<int, List<(KeyCode key, int hold)>>();
        var screens = new HashSet<int>();
        int frames = 900, seed = 1;
        string data = Path.Combine(Path.GetTempPath(), "battle-rpg-save");
        // Arguments are read in pairs, so a trailing option without a value is ignored.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string value = args[i + 1];
            switch (args[i])
            {
                case "--frames": frames = int.Parse(value); break;
                case "--seed": seed = int.Parse(value); break;
                case "--data": data = Path.GetFullPath(value); break;
                case "--screen":
                    foreach (string s in value.Split(',', StringSplitOptions.RemoveEmptyEntries))
                        screens.Add(int.Parse(s));
                    break;
                case "--keys":
                    foreach (string entry in value.Split(',', StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Each entry has the form frame:Key or frame:Key*hold. For example,
                        // "300:DownArrow*10" gives frame 300, DownArrow, held for 10.
                        string[] at = entry.Split(':');
                        string[] hold = at[1].Split('*');
                        int frame = int.Parse(at[0]);
                        if (!keys.ContainsKey(frame))
                            keys[frame] = new List<(KeyCode, int)>();
                        // Enum.Parse throws on a key name that is not a KeyCode, and several keys
                        // may share a frame.
                        keys[frame].Add(((KeyCode)Enum.Parse(typeof(KeyCode), hold[0]), hold.Length > 1 ? int.Parse(hold[1]) : 1));
                    }
                    break;
                default:
                    // An unknown option stops the run before boot with exit code 2.
                    Console.Error.WriteLine("unknown option " + args[i]);
                    return 2;
            }
        }

        GameHost.Boot(data, seed);
        var release = new Dictionary<KeyCode, int>();
        while (GameHost.Frame < frames && !EngineLoop.QuitRequested)
        {
            if (keys.TryGetValue(GameHost.Frame, out var pressed))
                foreach (var (key, hold) in pressed)
                {
                    Console.WriteLine("[Key] frame " + GameHost.Frame + ": " + key);
                    Input.SetKey(key, true);
                    // For example, a press at frame 300 with hold 10 is released before the step
                    // at 310, so it is down for the steps at 300 through 309. Pressing a key again
                    // while it is held moves its release time.
                    release[key] = GameHost.Frame + hold;
                }
            // The keys are copied first because entries are removed from the dictionary during the
            // loop.
            foreach (var k in new List<KeyCode>(release.Keys))
                if (release[k] <= GameHost.Frame)
                {
                    Input.SetKey(k, false);
                    release.Remove(k);
                }
            GameHost.Step();
            // The check runs after Step has advanced Frame, so a requested frame N shows the state
            // after N steps.
            if (screens.Contains(GameHost.Frame))
                Console.Write("[Screen] frame " + GameHost.Frame + "\n" + GameHost.Screen());
        }
        // This skips a repeat when the last frame was already printed.
        if (!screens.Contains(GameHost.Frame))
            Console.Write("[Screen] frame " + GameHost.Frame + (EngineLoop.QuitRequested ? " (quit)" : "") + "\n" + GameHost.Screen());
        return 0;
    }
}
