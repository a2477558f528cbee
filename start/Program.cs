/*
 * The program's start, in the Unity player's place: it registers the game's scenes, loads the
 * first one and runs the player loop in real time. Standard input stands in for the device, one
 * command a line, run on the loop's thread between frames:
 *   click PATH            a touch on the object at PATH (pointer down, up, click)
 *   drag PATH X Y         a touch that moves by X, Y screen pixels
 *   type PATH TEXT        typing TEXT into the InputField at PATH
 *   key NAME              the key of that KeyCode name down for one frame
 *   call PATH METHOD [ARG] a public method (or context menu) of a script there, as a prefab's button calls it
 *   focus on|off          the application gains or loses focus
 *   show                  the active objects under the canvases, with their texts
 *   show PATH             the object and its children, with their positions and rotations
 *   wait SECONDS          keep running
 *   quit                  end (so does the end of the input)
 * Settings: --server URL (or ARA_SERVER), the main server's HTTP address, default
 * http://127.0.0.1:8001/; --transport tcp|pridenor|raknet (or ARA_TRANSPORT), default tcp.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    const double FrameTime = 1.0 / 60;

    static ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
    static volatile bool inputEnded;
    static Stopwatch clock = Stopwatch.StartNew();
    static double last;

    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        string server = Setting(args, "--server", "ARA_SERVER", "http://127.0.0.1:8001/");
        string transport = Setting(args, "--transport", "ARA_TRANSPORT", "tcp");
        Scenes.Register(server, transport);
        SceneManager.LoadScene(Scenes.First);

        var reader = new Thread(ReadInput);
        reader.IsBackground = true;
        reader.Start();
        while (true)
        {
            string line;
            while (lines.TryDequeue(out line))
            {
                if (!Execute(line))
                {
                    Environment.Exit(0);
                }
            }
            if (inputEnded && lines.IsEmpty)
            {
                Environment.Exit(0);
            }
            Frame();
        }
    }

    static string Setting(string[] args, string option, string variable, string value)
    {
        int i = Array.IndexOf(args, option);
        if (i >= 0 && i + 1 < args.Length)
        {
            return args[i + 1];
        }
        return Environment.GetEnvironmentVariable(variable) ?? value;
    }

    static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            lines.Enqueue(line);
        }
        inputEnded = true;
    }

    /// <summary>
    /// One frame of the player loop, at most 60 a second, stepped by the time since the last one.
    /// </summary>
    static void Frame()
    {
        double wait = last + FrameTime - clock.Elapsed.TotalSeconds;
        if (wait > 0)
        {
            Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        double now = clock.Elapsed.TotalSeconds;
        PlayerHost.Step((float)(now - last));
        last = now;
    }

    /// <summary>
    /// Runs one command; false to quit.
    /// </summary>
    static bool Execute(string line)
    {
        line = line.Trim();
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space);
        string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        try
        {
            string tail;
            switch (command)
            {
                case "":
                    break;
                case "click":
                    Device.Click(Target(rest, out tail));
                    break;
                case "drag":
                    string[] parts = rest.Split(' ');
                    if (parts.Length < 3)
                    {
                        throw new Exception("drag PATH X Y");
                    }
                    string path = string.Join(" ", parts, 0, parts.Length - 2);
                    Device.Drag(Target(path, out tail), float.Parse(parts[parts.Length - 2], CultureInfo.InvariantCulture), float.Parse(parts[parts.Length - 1], CultureInfo.InvariantCulture), Frame);
                    break;
                case "type":
                    GameObject input = Target(rest, out tail);
                    Device.Type(input, tail);
                    break;
                case "key":
                    Device.Key((KeyCode)Enum.Parse(typeof(KeyCode), rest), Frame);
                    break;
                case "call":
                    GameObject target = Target(rest, out tail);
                    int s = tail.IndexOf(' ');
                    Device.Call(target, s < 0 ? tail : tail.Substring(0, s), s < 0 ? null : tail.Substring(s + 1));
                    break;
                case "focus":
                    PlayerHost.SetFocus(rest == "on");
                    break;
                case "show":
                    foreach (var shown in rest == "" ? Device.Show() : Device.Show(Target(rest, out tail), rest))
                    {
                        Console.WriteLine(shown);
                    }
                    break;
                case "wait":
                    double end = clock.Elapsed.TotalSeconds + double.Parse(rest, CultureInfo.InvariantCulture);
                    while (clock.Elapsed.TotalSeconds < end)
                    {
                        Frame();
                    }
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + command);
                    break;
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.WriteLine(command + ": " + e.Message);
        }
        return true;
    }

    /// <summary>
    /// The object whose path begins the text (the shortest beginning that names one), and the
    /// text after it.
    /// </summary>
    static GameObject Target(string text, out string tail)
    {
        for (int i = 0; i <= text.Length; i++)
        {
            if (i < text.Length && text[i] != ' ')
            {
                continue;
            }
            GameObject go = Device.Find(text.Substring(0, i));
            if (go != null)
            {
                tail = i < text.Length ? text.Substring(i + 1) : "";
                return go;
            }
        }
        throw new Exception("no object at " + text);
    }
}
