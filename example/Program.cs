// Does the engine's part and no more: loads the scene, then runs the frame loop with one command a
// line from standard input, each followed by one frame, until the input ends or the game quits.
// An optional argument names the folder where progress is kept (PlayerPrefs).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            Application.persistentDataPath = args[0];
        }
        Scene.Load();
        string line;
        while (!EngineLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            Run(line);
        }
    }

    /// <summary>
    /// click, escape (the Back key), wait SECONDS, type TEXT (into the open input field),
    /// press METHOD [ARG] (a button whose On Click calls it, the open menu first), choose N (the
    /// N-th choice), look (prints the open menus).
    /// </summary>
    public static void Run(string command)
    {
        string[] words = command.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                EngineLoop.Tap();
                break;
            case "escape":
                EngineLoop.PressKey(KeyCode.Escape);
                break;
            case "wait":
                EngineLoop.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
                return;
            case "type":
                UnityEngine.Object.FindObjectOfType<InputField>().text = rest;
                break;
            case "press":
                Press(rest.Split(' ', 2));
                break;
            case "choose":
                UnityEngine.Object.FindObjectsOfType<ChoiceButton>()[int.Parse(rest) - 1].ChooseOption();
                break;
            case "look":
                foreach (BaseMenu menu in UnityEngine.Object.FindObjectsOfType<BaseMenu>())
                {
                    Print(menu.transform, "");
                }
                break;
            default:
                Console.WriteLine("Unknown command: " + command);
                break;
        }
        EngineLoop.Frame();
    }

    static void Press(string[] words)
    {
        foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Reverse())
        {
            MethodInfo method = behaviour.GetType().GetMethod(words[0]);
            if (method != null)
            {
                method.Invoke(behaviour, method.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType)).ToArray());
                return;
            }
        }
        Console.WriteLine("No button calls " + words[0]);
    }

    static void Print(Transform item, string indent)
    {
        Image image = item.GetComponent<Image>();
        string text = item.GetComponent<Text>()?.text ?? item.GetComponent<InputField>()?.text;
        Console.WriteLine(indent + item.name + (image?.sprite != null ? " [" + image.sprite.name + "]" : "") + (text != null ? " \"" + text + "\"" : ""));
        for (int i = 0; i < item.childCount; i++)
        {
            if (item.GetChild(i).gameObject.activeSelf)
            {
                Print(item.GetChild(i), indent + "  ");
            }
        }
    }
}
