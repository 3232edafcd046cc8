using System;
using System.Collections.Generic;
using System.Linq;
using TinyRoar.Framework;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The example host: does the engine's part. It registers the scenes, loads "Startup", then reads
/// commands from standard input, one a line: wait SECONDS, click PATH, screen.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int platform = Array.IndexOf(args, "--platform");
        if (platform >= 0) Engine.Platform = ParsePlatform(args[platform + 1]);
        Scenes.Register();
        Engine.Start("Startup");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    public static RuntimePlatform ParsePlatform(string name)
    {
        return name == "Editor" ? RuntimePlatform.LinuxEditor : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), name);
    }

    public static void Run(string line)
    {
        string[] parts = line.Split(new[] { ' ' }, 2);
        string rest = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "wait":
                Engine.RunSeconds(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "click":
                Click(rest);
                break;
            case "send":
                Send(rest);
                break;
            case "music":
                AndroidDevice.MusicEnabled = rest == "on";
                break;
            case "screen":
                Console.Write(Screen());
                break;
            default:
                throw new ArgumentException("unknown command " + parts[0]);
        }
    }

    /// <summary>A native message to NativeInterface, as the device sends it, then one frame.</summary>
    public static void Send(string rest)
    {
        string[] parts = rest.Split(new[] { ' ' }, 2);
        string text = parts.Length > 1 ? parts[1].Trim().Trim('"') : "";
        if (parts[0] == "_HideRemoveAdsIAPButton") throw new ArgumentException("only the store sends _HideRemoveAdsIAPButton");
        AndroidDevice.UnitySendMessage("NativeInterface", parts[0], text);
        Engine.Frame();
    }

    /// <summary>A tap on the active object at the path, then the rest of the frame.</summary>
    public static void Click(string path)
    {
        GameObject target = Resolve(path);
        if (target == null || !target.activeInHierarchy) throw new ArgumentException("no active object at " + path);
        ExecuteEvents.Tap(target);
        Engine.Frame();
    }

    /// <summary>Names from the root, '/'-separated; NAME[n] is the n-th child of that name.</summary>
    public static GameObject Resolve(string path)
    {
        IEnumerable<Transform> level = Engine.Roots().Select(r => r.transform);
        Transform found = null;
        foreach (string part in path.Split('/'))
        {
            string name = part;
            int index = 0, open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]")) { name = part.Substring(0, open); index = int.Parse(part.Substring(open + 1, part.Length - open - 2)); }
            found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
            if (found == null) return null;
            level = found.Cast<Transform>();
        }
        return found?.gameObject;
    }

    public static string PathOf(Transform t)
    {
        if (t.parent == null) return t.name;
        var same = t.parent.Cast<Transform>().Where(c => c.name == t.name).ToList();
        return PathOf(t.parent) + "/" + t.name + (same.Count > 1 ? "[" + same.IndexOf(t) + "]" : "");
    }

    /// <summary>The shown layers, each active text with its path, and each active button and toggle.</summary>
    public static string Screen()
    {
        var lines = new List<string>();
        lines.Add("layers: " + string.Join(", ", Engine.FindAll<LayerConfig>(false).Select(l => l.Layer)));
        foreach (Text t in Engine.FindAll<Text>(false)) lines.Add("text " + PathOf(t.transform) + ": " + t.text);
        foreach (TextMeshProUGUI t in Engine.FindAll<TextMeshProUGUI>(false)) lines.Add("text " + PathOf(t.transform) + ": " + t.text);
        foreach (Button b in Engine.FindAll<Button>(false)) lines.Add("button " + PathOf(b.transform) + (b.interactable ? "" : " (off)"));
        foreach (Toggle t in Engine.FindAll<Toggle>(false)) lines.Add("toggle " + PathOf(t.transform) + (t.isOn ? " on" : " off") + (t.interactable ? "" : " (locked)"));
        foreach (PlayerJump p in Engine.FindAll<PlayerJump>(false)) lines.Add("player " + p.transform.position + (PlayerJump.grounded ? " grounded" : " in the air"));
        foreach (CakePiece c in Engine.FindAll<CakePiece>(false)) lines.Add("cake " + PathOf(c.transform) + " " + c.transform.position + (c.powerUp == PowerUps.None ? "" : " " + c.powerUp));
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }
}
