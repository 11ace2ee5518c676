using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: brings the game up on the engine stand-in and reads commands, one a line, from
/// standard input or from the file named on the command line.
///   click &lt;path&gt;            tap the UI button at that path under UI Root (name[k]: k-th of that name)
///   touch &lt;path&gt; [seconds]  hold a finger on that node (default one frame)
///   key &lt;KeyCode&gt; [seconds] hold a key (Escape is the phone's Back key)
///   wait &lt;seconds&gt;          run frames (30 a second of game time)
///   show [path]             print the active nodes under the path
///   quit
/// With --fast, frames run as fast as they can instead of keeping pace with the wall clock.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        bool fast = Array.IndexOf(args, "--fast") >= 0;
        string file = Array.Find(args, a => a != "--fast");
        TextReader input = file != null ? new StreamReader(file) : Console.In;

        var host = new Host();
        host.RealTime = !fast;
        host.Start();
        host.Wait(Engine.FrameTime);
        Report(host);

        string line;
        while (!host.IsQuit && (line = input.ReadLine()) != null)
        {
            string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;

            string arg = words.Length > 1 ? words[1] : "";
            float seconds = words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0f;
            switch (words[0])
            {
                case "click":
                    if (!host.Click(arg))
                        Console.WriteLine("click refused: " + arg);
                    break;
                case "touch":
                    if (!host.Touch(arg, seconds))
                        Console.WriteLine("touch refused: " + arg);
                    break;
                case "key":
                    KeyCode key;
                    if (Enum.TryParse(arg, out key))
                        host.Key(key, seconds);
                    else
                        Console.WriteLine("unknown key: " + arg);
                    break;
                case "wait":
                    host.Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "show":
                    Console.Write(host.Show(arg));
                    break;
                case "quit":
                    return 0;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
            Report(host);
        }
        return 0;
    }

    static void Report(Host host)
    {
        string counters = host.TakeErrorCounters();
        if (counters != null)
            Console.WriteLine(counters);
    }
}
