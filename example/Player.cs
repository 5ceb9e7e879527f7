using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part of a player: loads the first scene and turns typed lines into game time, taps,
/// clicks, edits and app pauses. Game time runs only when a line asks for it.
/// </summary>
public static class Player
{
    public static int Main(string[] args)
    {
        int consolePort = 0;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--console-port" && i + 1 < args.Length && int.TryParse(args[i + 1], out consolePort))
            {
                i++;
            }
            else
            {
                Console.Error.WriteLine("usage: Player [--console-port N]");
                return 2;
            }
        }

        LoadFirstScene(consolePort);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(Execute(line));
        }
        return 0;
    }

    /// <summary>
    /// The first scene holds one object carrying GameMgr, and the remote console when a port is
    /// given.
    /// </summary>
    public static GameObject LoadFirstScene(int consolePort = 0)
    {
        GameObject scene = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameMgr"));
        scene.name = "GameMgr";
        if (consolePort > 0)
        {
            new GameObject("CUDLR").AddComponent<CUDLR.Server>().Port = consolePort;
        }
        return scene;
    }

    /// <summary>
    /// Runs one typed line and returns what it prints.
    /// </summary>
    public static string Execute(string line)
    {
        // send takes up to three words, its argument being the rest of the line (edit: the field's
        // name, then its text); click and show take the rest of the line as the object's name.
        string[] words = line.Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return string.Empty;
        }
        string rest = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "wait":
                    float seconds;
                    if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        return "usage: wait SECONDS\n";
                    }
                    PlayerLoop.Run(seconds);
                    return string.Empty;
                case "send":
                case "edit":
                    bool edit = words[0] == "edit";
                    if (words.Length < (edit ? 4 : 3))
                    {
                        return edit ? "usage: edit OBJECT METHOD FIELD [TEXT]\n" : "usage: send OBJECT METHOD [ARG]\n";
                    }
                    GameObject target = GameObject.Find(words[1]);
                    if (target == null)
                    {
                        return "no active object named " + words[1] + "\n";
                    }
                    if (edit)
                    {
                        // An input field ends its edit: the handler gets a Text named FIELD holding TEXT.
                        string[] field = words[3].Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
                        Text input = new GameObject(field[0]).AddComponent<Text>();
                        input.text = field.Length == 2 ? field[1].Trim() : string.Empty;
                        target.SendMessage(words[2], input, SendMessageOptions.RequireReceiver);
                        UnityEngine.Object.Destroy(input.gameObject);
                    }
                    else if (words.Length == 4)
                    {
                        target.SendMessage(words[2], words[3].Trim(), SendMessageOptions.RequireReceiver);
                    }
                    else
                    {
                        target.SendMessage(words[2], SendMessageOptions.RequireReceiver);
                    }
                    return string.Empty;
                case "click":
                    GameObject clicked = GameObject.Find(rest);
                    Button button = clicked == null ? null : clicked.GetComponent<Button>();
                    if (button == null)
                    {
                        return "no active button named " + rest + "\n";
                    }
                    button.onClick.Invoke();
                    return string.Empty;
                case "pause":
                case "resume":
                    PlayerLoop.Pause(words[0] == "pause");
                    return string.Empty;
                case "show":
                    GameObject shown = GameObject.Find(rest);
                    return shown == null ? "no active object named " + rest + "\n" : Show(shown);
                default:
                    return "unknown command: " + words[0] + " (wait, send, edit, click, pause, resume, show)\n";
            }
        }
        catch (Exception e)
        {
            return "error: " + e.Message + "\n";
        }
    }

    /// <summary>
    /// What the screen shows of an object: its place, its text or picture, and the plain public
    /// fields of its components.
    /// </summary>
    static string Show(GameObject go)
    {
        var text = new StringBuilder();
        text.AppendFormat(CultureInfo.InvariantCulture, "{0}: active, position {1}\n", go.name, go.transform.localPosition);
        foreach (Component component in go.GetComponents<Component>())
        {
            Text label = component as Text;
            Image image = component as Image;
            if (label != null)
            {
                text.AppendFormat("  Text: \"{0}\" enabled={1} color={2}\n", label.text, label.enabled, label.color);
            }
            else if (image != null)
            {
                text.AppendFormat("  Image: enabled={0} sprite={1} color={2}\n", image.enabled, image.sprite == null ? "none" : image.sprite.name, image.color);
            }
            var fields = new List<string>();
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                Type type = field.FieldType;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                {
                    fields.Add(field.Name + "=" + Convert.ToString(field.GetValue(component), CultureInfo.InvariantCulture));
                }
            }
            if (fields.Count > 0)
            {
                text.AppendFormat("  {0}: {1}\n", component.GetType().Name, string.Join(" ", fields));
            }
        }
        return text.ToString();
    }
}
