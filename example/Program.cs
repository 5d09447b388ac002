using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host: builds the scene, runs frames and reads one command a line (click PATH, send PATH
/// MESSAGE, drag DX, pass, wait SECONDS), then runs a frame and prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameObject root = Scene.Build();
        EngineLoop.Frame();
        Print(root);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            string refused = Run(words);
            if (refused != null)
            {
                Console.WriteLine(refused);
                continue;
            }
            EngineLoop.Frame();
            Print(root);
        }
    }

    static string Run(string[] words)
    {
        float value = 0f;
        bool number = words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        switch (words[0])
        {
            case "click" when words.Length == 2:
                return Scene.Click(words[1]) ? null : "no visible button at " + words[1];
            case "send" when words.Length == 3:
                return Scene.Send(words[1], words[2]) ? null : "nothing at " + words[1];
            case "drag" when number:
                Scene.Drag(value);
                return null;
            case "pass" when words.Length == 1:
                Scene.Pass();
                return null;
            case "wait" when number:
                EngineLoop.Run(value);
                return null;
        }
        return "unknown command: " + string.Join(" ", words);
    }

    // Each visible label with its text, and each visible sprite with its sprite name.
    static void Print(GameObject root)
    {
        Console.WriteLine("--- screen");
        Print(root.transform, "");
    }

    static void Print(Transform parent, string path)
    {
        foreach (Transform child in parent)
        {
            if (!child.gameObject.activeSelf) continue;
            string at = path + child.name;
            UILabel label = child.GetComponent<UILabel>();
            if (label) Console.WriteLine(at + ": " + label.text);
            UISprite sprite = child.GetComponent<UISprite>();
            if (sprite) Console.WriteLine(at + " [" + sprite.spriteName + "]");
            Print(child, at + "/");
        }
    }
}
