// The start: loads the game's scene, then plays it from commands typed or piped in, one a line,
// doing the engine's part: the frames, the pointer and keys, and the UI's clicks.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameScene.Load();
        string line;
        while (Application.isPlaying && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float x = 0, y = 0;
        bool Number(int i, out float value) => float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        switch (words.Length > 0 ? words[0] : "")
        {
            case "mouse" when words.Length == 3 && Number(1, out x) && Number(2, out y):
                Input.mousePosition = new Vector3(x, y);
                break;
            case "click" when words.Length == 2 && (words[1] == "0" || words[1] == "1"):
                Input.PressMouseButton(words[1][0] - '0');
                break;
            case "key" when words.Length == 2 && Enum.TryParse(words[1], out KeyCode key) && Enum.IsDefined(key):
                Input.PressKey(key);
                break;
            case "press" when words.Length == 2:
                var button = GameScene.FindButton(words[1]);
                if (button == null)
                {
                    Console.WriteLine($"No active button named {words[1]}");
                    return;
                }
                button.onClick.Invoke();
                break;
            case "wait" when words.Length == 2 && Number(1, out x) && x >= 0:
                for (int i = 0; i < Math.Round(x * 60) && Application.isPlaying; i++) Engine.Frame(1 / 60f);
                return;
            case "show":
                foreach (var shown in GameScene.Show()) Console.WriteLine(shown);
                return;
            default:
                if (words.Length > 0) Console.WriteLine($"Unknown command: {line}");
                return;
        }
        // The input is taken in one frame, as the engine does.
        Engine.Frame(1 / 60f);
    }
}
