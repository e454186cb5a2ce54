// The start: a console host doing the engine's part. It sets up the persistent managers, puts into
// each loaded scene what that scene holds, then runs a frame after each typed command and prints what
// changed on screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ZendaRa;
using ZendaRa.StrategyGameKit;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// FlattenHierarchy lets a derived type show public static members of its bases, such as the
    /// Instance inherited from Singleton&lt;T&gt;.
    /// </summary>
    private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
    private static Dictionary<string, string> screen = new Dictionary<string, string>();

    public static void Main(string[] args)
    {
        Start(args.Length > 0 ? args[0] : "HomeScene");
        Console.WriteLine(Run("show"));
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try { Console.WriteLine(Run(line)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
    }

    public static void Start(string scene)
    {
        var game = new GameObject("Game");
        // The managers live on this object so they survive every scene load.
        Object.DontDestroyOnLoad(game);
        game.AddComponent<AudioManager>();
        game.AddComponent<AdsManager>();
        game.AddComponent<ParticleManager>();
        game.AddComponent<SMSceneManager>();
        // Hooked up before LoadScene, so the first scene gets its objects too.
        SceneManager.sceneLoaded += (loaded, mode) =>
        {
            new GameObject("Canvas");
            if (loaded.name == "HomeScene")
            {
                new GameObject("Home").AddComponent<HomeSceneManager>();
                Object.Instantiate(Resources.Load<GameObject>("Model/BgModelMove"));
            }
            else if (loaded.name == "FightScene")
            {
                var fight = new GameObject("Fight");
                fight.AddComponent<CharacterLoader>();
                fight.AddComponent<FightSceneManager>();
            }
        };
        SceneManager.LoadScene(scene);
        EngineLoop.Step();
        screen = Screen();
    }

    // Runs one command and a frame; returns its result and the lines of the screen that changed.
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ');
        // Example: "type Panel/Name Bob" gives rest "Panel/Name Bob", last "Bob" and path
        // "Panel/Name". With one word after the command, path equals rest.
        string rest = line.Trim().Substring(words[0].Length).Trim(), last = words[words.Length - 1];
        string path = rest.Length > last.Length ? rest.Substring(0, rest.Length - last.Length).Trim() : rest;
        object result = null;
        switch (words[0])
        {
            case "push": result = Push(words); break;
            case "pop": ContextManager.Instance.Pop(); break;
            case "click":
                var button = Find<Button>(rest);
                if (button != null && button.enabled) button.onClick.Invoke();
                else result = "no active button " + rest;
                break;
            case "type":
                var field = Find<InputField>(path);
                field.text = last;
                field.onEndEdit.Invoke(last);
                break;
            case "slide": Find<Slider>(path).value = float.Parse(last); break;
            case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), last)); break;
            case "wait": EngineLoop.Run(float.Parse(last)); break;
            case "call": result = Call(words); break;
            case "get": result = Get(words[1]); break;
            case "show": result = string.Join("\n", Screen().Select(p => p.Key + p.Value)); break;
            default: result = "commands: push, pop, click, type, slide, key, wait, call, get, show"; break;
        }
        // A frame runs after every command, even an unknown one, before the screen is compared.
        EngineLoop.Step();
        var now = Screen();
        // New or changed lines print as path and content; lines gone since the last frame print as
        // "- path".
        var changes = now.Where(p => !screen.TryGetValue(p.Key, out var old) || old != p.Value).Select(p => p.Key + p.Value)
            .Concat(screen.Keys.Where(k => !now.ContainsKey(k)).Select(k => "- " + k)).ToList();
        screen = now;
        // Strings print whole, other sequences one item per line, nulls not at all; "show" omits
        // changes since it lists everything.
        return string.Join("\n", (result is string || !(result is IEnumerable items) ? new[] { result } : items.Cast<object>())
            .Where(r => r != null).Select(Convert.ToString).Concat(words[0] == "show" ? new string[0] : changes));
    }

    private static object Push(string[] words)
    {
        // The first public constructor whose parameter count matches the words after the type name
        // is used; none matching throws.
        var constructor = Prefab.FindType(words[1]).GetConstructors().First(c => c.GetParameters().Length == words.Length - 2);
        var args = constructor.GetParameters().Select((p, i) => Prefab.Parse(words[i + 2], p.ParameterType)).ToArray();
        ContextManager.Instance.Push((BaseContext)constructor.Invoke(args));
        return null;
    }

    // "Type.Method" calls it on the type's Instance, a live component of that type, or statically;
    // "path.Method" on a component of the object at that path under the Canvas.
    private static object Call(string[] words)
    {
        int dot = words[1].LastIndexOf('.');
        string target = words[1].Substring(0, dot), name = words[1].Substring(dot + 1);
        var args = words.Skip(2).ToArray();
        var obj = Find<Component>(target) == null ? Resolve(target) : null;
        var candidates = obj == null
            ? Find<Transform>(target).gameObject.GetComponentsInChildren<Component>().Select(c => (object)c)
            : new[] { obj };
        foreach (var candidate in candidates)
        {
            var type = candidate as Type ?? candidate.GetType();
            // A Type candidate accepts only static methods. The argument count must lie between
            // the required and the total parameter count.
            foreach (var method in type.GetMethods(Members).Where(m => m.Name == name && (m.IsStatic || !(candidate is Type)) &&
                m.GetParameters().Count(p => !p.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length))
            {
                object[] values;
                // An argument that does not parse for this overload moves on to the next; missing
                // trailing ones take their defaults.
                try { values = method.GetParameters().Select((p, i) => i < args.Length ? Prefab.Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (Exception) { continue; }
                var returned = method.Invoke(candidate is Type ? null : candidate, values);
                // "null" keeps a null return visible, since Run drops null results.
                return method.ReturnType == typeof(void) ? "done" : returned ?? "null";
            }
        }
        return "no method " + words[1];
    }

    private static object Get(string chain)
    {
        var names = chain.Split('.');
        object value = Resolve(names[0]);
        foreach (var name in names.Skip(1))
        {
            var type = value as Type ?? value.GetType();
            var member = type.GetMember(name, Members).First();
            var owner = value is Type ? null : value;
            // With no instance, an instance member reports "none" instead of throwing.
            if (owner == null && !(member is FieldInfo field ? field.IsStatic : ((PropertyInfo)member).GetGetMethod(true).IsStatic)) return "none";
            value = member is FieldInfo f ? f.GetValue(owner) : ((PropertyInfo)member).GetValue(owner);
        }
        return value;
    }

    // A type name stands for its Instance, else for its live component, else for its static members.
    private static object Resolve(string typeName)
    {
        var type = Prefab.FindType(typeName);
        var instance = type.GetMember("Instance", Members).FirstOrDefault();
        if (instance != null)
            return (instance is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)instance).GetValue(null)) ?? (object)type;
        return typeof(Component).IsAssignableFrom(type) ? Object.FindObjectOfType(type) ?? (object)type : type;
    }

    private static T Find<T>(string path) where T : class =>
        (GameObject.Find(path) ?? GameObject.Find("Canvas/" + path))?.GetComponent<T>();

    // The active objects under the Canvas with what they show, then the GUI label, scene and time scale.
    private static Dictionary<string, string> Screen()
    {
        var lines = new Dictionary<string, string>();
        var canvas = GameObject.Find("Canvas");
        foreach (var t in canvas == null ? new Transform[0] : canvas.GetComponentsInChildren<Transform>().Skip(1))
        {
            if (!t.gameObject.activeInHierarchy) continue;
            string path = t.name;
            // Paths are relative to the Canvas, matching Find's fallback, so a printed path can be
            // typed back.
            for (var p = t.parent; p != canvas.transform; p = p.parent) path = p.name + "/" + path;
            lines[path] = string.Concat(t.GetComponentsInChildren<Behaviour>().Where(c => c.transform == t).Select(c =>
                c is Text text ? " \"" + text.text + "\"" : c is Slider slider ? " value=" + slider.value.ToString("F2")
                : c is InputField input ? " [" + input.text + "]" : c is Image image ? " sprite=" + image.sprite
                : c is Button button ? (button.enabled ? " (button)" : " (button, disabled)") : ""));
        }
        lines["GUI label: "] = GUI.lastLabel;
        lines["scene: "] = SceneManager.GetActiveScene().name + ", time scale " + Time.timeScale.ToString("F1");
        return lines;
    }
}
