using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part for the scripts: loads scene 0, runs frames, and hands taps and animation
/// events to the scripts as typed commands: send, wait, show, quit.
/// </summary>
public static class Host
{
    public const string DefaultTimeUrl = "http://127.0.0.1:8080/time.cgi";

    /// <summary>
    /// The command, the object path (in double quotes when it holds a space), the method, and the
    /// rest of the line as the argument.
    /// </summary>
    private static readonly Regex CommandLine = new Regex("^\\s*(\\S+)(?:\\s+(?:\"([^\"]*)\"|(\\S+)))?(?:\\s+(\\S+))?(?:\\s+(.*\\S))?\\s*$");

    /// <summary>
    /// The store's callbacks, handed to IapCtrl: only the store calls them, after a paid purchase or
    /// a restore, so no typed command may.
    /// </summary>
    private static readonly string[] StoreCallbacks = { "IapCallBack", "IapCallBackRestore" };

    /// <summary>
    /// Registers the scenes and asks for scene 0; the first frame loads it.
    /// </summary>
    public static void Start(string timeUrl)
    {
        Scenes.Register(timeUrl);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Runs one command line; returns false on quit.
    /// </summary>
    public static bool Execute(string line)
    {
        Match match = CommandLine.Match(line);
        string[] words = Enumerable.Range(1, 5).Where(i => match.Groups[i].Success).Select(i => match.Groups[i].Value).ToArray();
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "send":
                if (words.Length < 3)
                {
                    Console.WriteLine("usage: send <object path> <method> [argument]");
                }
                else
                {
                    Send(words[1], words[2], words.Length > 3 ? words[3] : null);
                }
                return true;
            case "wait":
                Engine.Run(words.Length > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : Engine.FrameStep);
                return true;
            case "show":
                Console.Write(Show(words.Length > 1 ? words[1] : null));
                return true;
            case "quit":
                return false;
            default:
                Console.WriteLine("commands: send <object path> <method> [argument], wait <seconds>, show [object path], quit");
                return true;
        }
    }

    /// <summary>
    /// Calls the method on the first component of the object (active or not) that has it, the
    /// argument read as the method's parameter type.
    /// </summary>
    public static bool Send(string path, string method, string argument = null)
    {
        if (StoreCallbacks.Contains(method))
        {
            Console.WriteLine(method + " is the store's callback: only the store calls it, after a paid purchase or a restore");
            return false;
        }
        GameObject go = Engine.Find(path, true);
        if (go == null)
        {
            Console.WriteLine("no object " + path);
            return false;
        }
        int argCount = argument == null ? 0 : 1;
        foreach (Component c in go.GetComponents<Component>())
        {
            MethodInfo m = Engine.FindMethod(c.GetType(), method, argCount);
            if (m == null) continue;
            object[] args = argCount == 0 ? new object[0] : new[] { Parse(argument, m.GetParameters()[0].ParameterType) };
            return Engine.Call(c, method, args);
        }
        Console.WriteLine("no method " + method + " on " + path);
        return false;
    }

    private static object Parse(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(string)) return text;
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// The active objects under the path (all when none), a line each with their texts, images,
    /// buttons, animator values and playing sounds: the renderer's stand-in.
    /// </summary>
    public static string Show(string path = null)
    {
        var output = new StringBuilder();
        GameObject top = path == null ? null : Engine.Find(path, false);
        var objects = top == null ? Engine.All(Engine.Roots) : Engine.All(new[] { top });
        if (path != null && top == null) return "no active object " + path + "\n";
        foreach (GameObject go in objects.Where(g => g.activeInHierarchy))
        {
            output.Append(PathOf(go));
            foreach (Component c in go.GetComponents<Component>())
            {
                output.Append(Describe(c));
            }
            output.Append('\n');
        }
        return output.ToString();
    }

    private static string PathOf(GameObject go)
    {
        Transform t = go.transform;
        string path = go.name;
        while ((t = t.parent) != null) path = t.gameObject.name + "/" + path;
        return path;
    }

    private static string Describe(Component c)
    {
        switch (c)
        {
            case Text text:
                return " \"" + text.text + "\"";
            case Image image:
                Sprite sprite = image.overrideSprite ?? image.sprite;
                return " [image" + (sprite ? " " + sprite.name : "") + (image.fillAmount < 1f ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "") + "]";
            case Button button:
                return button.interactable ? " [button]" : " [button off]";
            case Animator animator:
                return string.Concat(animator.Integers.Select(p => " [" + p.Key + " " + p.Value + "]"));
            case SpriteRenderer renderer:
                return renderer.sprite ? " [sprite " + renderer.sprite.name + "]" : "";
            case AudioSource audio:
                return audio.isPlaying ? " [playing " + audio.clip.name + "]" : "";
            default:
                return "";
        }
    }
}
