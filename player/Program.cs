// The start: does the engine's part on a phone. It builds the app's two scenes from the real
// scripts (Scenes.cs), steps the frame loop and delivers the input typed on standard input.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Vuforia;

public static class Player
{
    public static void Main()
    {
        if (Environment.GetEnvironmentVariable("STICKERS_DATA") is string data) Application.persistentDataPath = data;
        Console.WriteLine("persistent data: " + Application.persistentDataPath);
        Run(Start);
        string line;
        while (!Application.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            Run(() => Do(line));
        }
    }

    static void Run(Action action)
    {
        try { action(); }
        catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
    }

    // Loads scene 0, as the phone does when the app opens.
    public static void Start()
    {
        SceneManager.builders[0] = Scenes.Init;
        SceneManager.builders[1] = Scenes.Game;
        SceneManager.LoadScene(0);
        Engine.Step();
    }

    public static void Do(string line)
    {
        var w = line.Trim().Split(' ', 3);
        switch (w[0])
        {
            case "wait":
                for (var n = Math.Round(float.Parse(w[1]) * 30); n > 0; n--) Engine.Step();
                break;
            case "key":
                Input.keyDown = Enum.Parse<KeyCode>(w[1]);
                Engine.Step();
                Input.keyDown = KeyCode.None;
                break;
            case "mouse":
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                break;
            case "track":
                TrackerManager.Instance.GetStateManager().seen.Add(Find(w[1]).GetComponent<TrackableBehaviour>());
                break;
            case "offline":
            case "online":
                Application.internetReachability = w[0] == "online" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "tree":
                foreach (var g in Engine.objects.Where(g => g.transform.parent is null)) Tree(g, "");
                break;
            case "inspect":
                Inspect(Find(w[1]));
                break;
            default:
                // A tap or touch: the message goes to the object, then a frame passes.
                if (w.Length < 2) throw new ArgumentException("unknown command " + line);
                Find(w[0]).SendMessage(w[1], w.Length > 2 ? Argument(w[2]) : null);
                Engine.Step();
                break;
        }
    }

    // By name or by path (a/b/c).
    static GameObject Lookup(string path) => Engine.objects.FirstOrDefault(g => ("/" + Path(g)).EndsWith("/" + path));

    public static GameObject Find(string path) => Lookup(path) ?? throw new ArgumentException("no object " + path);

    static string Path(GameObject g) => g.transform.parent is null ? g.name : Path(g.transform.parent.gameObject) + "/" + g.name;

    // An object's name, a number, two numbers (a Vector2), or else text.
    static object Argument(string text)
    {
        if (Lookup(text) is GameObject g) return g;
        var n = text.Split(' ').Select(t => float.TryParse(t, out var v) ? v : float.NaN).ToArray();
        if (n.Any(float.IsNaN)) return text;
        return n.Length == 1 ? n[0] : new Vector2(n[0], n[1]);
    }

    static void Tree(GameObject g, string indent)
    {
        Console.WriteLine(indent + g.name + (g.activeSelf ? " on" : " off"));
        foreach (Transform child in g.transform) Tree(child.gameObject, indent + "  ");
    }

    // The components with their public values of plain types: what a person sees.
    static void Inspect(GameObject g)
    {
        Console.WriteLine(Path(g) + (g.activeSelf ? " on" : " off"));
        foreach (var c in g.GetComponents<Component>().Prepend(g.transform))
        {
            var t = c.GetType();
            var values = t.GetFields().Select(f => (f.Name, Value: f.GetValue(c)))
                .Concat(t.GetProperties().Where(p => p.GetIndexParameters().Length == 0).Select(p => (p.Name, Value: p.GetValue(c))))
                .Where(v => v.Value is string or ValueType or Texture);
            Console.WriteLine("  " + t.Name + ": " + string.Join(", ", values.Select(v => v.Name + "=" + v.Value)));
        }
    }
}
