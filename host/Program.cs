// The host example: does the engine's part. Starts the engine stand-in on the first scene (Start) with the game loaded,
// runs frames in real time, prints the screen when it changes and the game's log, and reads commands on stdin:
//   click NAME | type NAME TEXT | toggle NAME | press NAME | release NAME | key Escape | wait SECONDS | screen | sprites |
//   pause | resume (the app switched away and back) | quit
// NAME may be a path tail (InputNicknameView/okButton) and, except in type, hold spaces (press Cell 5-4). End of input
// quits, as does the game's Application.Quit. It holds no layout and no game logic.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    public static void Main()
    {
        var commands = new BlockingCollection<string>();
        new Thread(() => { string line; while ((line = Console.ReadLine()) != null) commands.Add(line); commands.CompleteAdding(); }) { IsBackground = true }.Start();
        UnityEngine.Debug.onLog += text => Console.WriteLine("log: " + text);
        Console.WriteLine("game: " + typeof(Lanvedex.Start.StartController).Assembly.GetName().Name);

        Engine.LoadScene(0);
        string shown = null;
        double waitUntil = 0;
        var clock = Stopwatch.StartNew();
        while (true)
        {
            Engine.Step();
            string screen = Ui.Screen();
            if (screen != shown)
                Console.WriteLine("--- screen ---\n" + (shown = screen));

            while (clock.Elapsed.TotalSeconds >= waitUntil && commands.TryTake(out string command))
            {
                string[] words = command.Trim().Split(' ', 3);
                string name = words[0] == "type" ? (words.Length > 1 ? words[1] : "") : command.Trim().Substring(words[0].Length).Trim();
                bool done = true;
                switch (words[0])
                {
                    case "click": done = Ui.Click(name); break;
                    case "type": done = Ui.Type(name, words.Length > 2 ? words[2] : ""); break;
                    case "toggle": done = Ui.Toggle(name); break;
                    case "press": done = Ui.Press(name); break;
                    case "release": done = Ui.Release(name); break;
                    case "key": Ui.Key(name); break;
                    case "wait":
                        done = double.TryParse(name, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double seconds);
                        if (done) waitUntil = clock.Elapsed.TotalSeconds + seconds;
                        break;
                    case "screen": Console.WriteLine("--- screen ---\n" + Ui.Screen()); break;
                    case "sprites": Console.Write("--- sprites ---\n" + Ui.Sprites()); break;
                    case "pause": Engine.ApplicationPause(true); break;
                    case "resume": Engine.ApplicationPause(false); break;
                    case "quit": return;
                    case "": break;
                    default: Console.WriteLine("unknown command: " + command); break;
                }
                Console.WriteLine((done ? "> " : "> not found or not clickable: ") + command);
            }
            if (Application.IsQuitRequested || commands.IsCompleted && clock.Elapsed.TotalSeconds >= waitUntil)
                return;
            Thread.Sleep((int)(Engine.DeltaTime * 1000));
        }
    }
}
