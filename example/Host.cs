// The engine's part, as a console program: the start, frames, typed taps and a print of the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 1f / 60f;

    /// <summary>The start: loads the first scene and plays the logo until the menu is up.</summary>
    public static void Start()
    {
        Scenes.Register();
        EngineHost.LoadFirst("logo");
        Wait(0.5f);
        EngineHost.Print(Show());
        for (int frame = 0; frame < 60 / FrameTime && !EngineHost.LoadedScenes.Any(s => s.name == "main"); frame++)
            EngineHost.Frame(FrameTime);
        EngineHost.Frame(FrameTime);
        EngineHost.Print(Show());
    }

    public static void Run(TextReader input)
    {
        string line;
        while (!EngineHost.QuitRequested && (line = input.ReadLine()) != null)
        {
            EngineHost.Print("> " + line);
            Command(line);
        }
    }

    /// <summary>`wait seconds`, `show`, or `object method [arguments]`: a tap, or an animation event. False when refused.</summary>
    public static bool Command(string line)
    {
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        if (words[0] == "show") EngineHost.Print(Show());
        else if (words[0] == "wait" && words.Length == 2)
        {
            if (!float.TryParse(words[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float seconds))
                return refuse("wait takes seconds: " + words[1] + " can't be read so");
            Wait(seconds);
        }
        else if (words.Length < 2) return refuse("commands: wait <seconds> | show | <object> <method> [arguments]");
        else
        {
            bool tapped = false;
            EngineHost.Frame(FrameTime, () => tapped = tap(words[0], words[1], words.Skip(2).ToArray()));
            return tapped;
        }
        return true;
    }

    /// <summary>Runs frames of 1/60 s until that much real time has passed.</summary>
    public static void Wait(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / FrameTime); frame > 0 && !EngineHost.QuitRequested; frame--)
            EngineHost.Frame(FrameTime);
    }

    // Calls a public method of a script on the object or above it, if a player could tap the object now;
    // an object that no canvas covers takes only an animation event, on its own scripts.
    static bool tap(string objectName, string method, params string[] arguments)
    {
        var target = Find(objectName);
        if (target == null) return refuse("there is no " + objectName);
        if (!target.activeInHierarchy) return refuse(objectName + " is not on screen");
        bool covered = false;
        for (var t = target.transform; t != null; t = t.parent)
        {
            var raycaster = t.gameObject.GetComponent<GraphicRaycaster>();
            if (raycaster == null) continue;
            if (!raycaster.enabled) return refuse(objectName + " takes no taps now: the raycaster of " + t.name + " is off");
            covered = true;
            break;
        }
        // Under no canvas, only an animation event: the object's own animator calls the scripts on that object alone.
        if (!covered && target.GetComponent<Animator>() == null)
            return refuse(objectName + " takes no taps: no canvas covers it, and it has no animator for an animation event");
        for (var t = target.transform; t != null && (covered || t == target.transform); t = t.parent)
            foreach (var script in t.gameObject.GetComponents<MonoBehaviour>())
            {
                var found = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(m => m.Name == method && !m.IsSpecialName && m.GetParameters().Length == arguments.Length);
                if (found == null) continue;
                object[] values;
                try
                {
                    values = found.GetParameters()
                        .Select((p, i) => Convert.ChangeType(arguments[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    return refuse(method + " takes " + string.Join(", ", found.GetParameters().Select(p => p.ParameterType.Name)) + ": " + string.Join(" ", arguments) + " can't be read so");
                }
                EngineHost.Guard(() => found.Invoke(script, values));
                return true;
            }
        return refuse("nothing on " + objectName + " answers " + method + " with " + arguments.Length + " arguments");
    }

    static bool refuse(string why)
    {
        EngineHost.Print("(" + why + ")");
        return false;
    }

    /// <summary>By name; "name#k" is the k-th object of that name, counted from 0 (the clones of one prefab).</summary>
    public static GameObject Find(string name)
    {
        int index = -1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        else index = -1;
        var found = EngineHost.LoadedScenes.SelectMany(s => s.GetRootGameObjects()).SelectMany(tree).Where(go => go.name == name).ToList();
        if (index >= 0) return index < found.Count ? found[index] : null;
        return found.FirstOrDefault(go => go.activeInHierarchy) ?? found.FirstOrDefault();
    }

    static IEnumerable<GameObject> tree(GameObject go)
    {
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
            foreach (var child in tree(go.transform.GetChild(i).gameObject)) yield return child;
    }

    /// <summary>What is on screen: the active objects of every loaded scene, their texts, images, animators, raycasters and scripts.</summary>
    public static string Show()
    {
        var text = new StringBuilder();
        foreach (var scene in EngineHost.LoadedScenes)
        {
            text.AppendLine("scene " + scene.name);
            foreach (var root in scene.GetRootGameObjects()) show(root, 1, text);
        }
        return text.ToString().TrimEnd();
    }

    static void show(GameObject go, int depth, StringBuilder text)
    {
        if (!go.activeSelf) return;
        var parts = new List<string> { go.name };
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Text label) parts.Add("\"" + label.text + "\"" + (label.color.a < 1 ? " alpha " + label.color.a.ToString("0.##", CultureInfo.InvariantCulture) : ""));
            else if (c is GUIText guiText) parts.Add("\"" + guiText.text.Replace("\n", "\\n") + "\"");
            else if (c is Image image) parts.Add("Image " + image.color + (image.sprite ? " sprite " + image.sprite : ""));
            else if (c is Animator) parts.Add(c.ToString());
            else if (c is GraphicRaycaster raycaster) parts.Add("raycaster " + (raycaster.enabled ? "on" : "off"));
            else if (c is MonoBehaviour) parts.Add("[" + c.GetType().Name + "]");
        }
        text.AppendLine(new string(' ', depth * 2) + string.Join(" ", parts));
        for (int i = 0; i < go.transform.childCount; i++) show(go.transform.GetChild(i).gameObject, depth + 1, text);
    }
}
