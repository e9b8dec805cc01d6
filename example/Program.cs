// Example host, Unity's part: starts at the Menu scene and turns typed commands into clicks, drags, key presses and waits.
// Frames run only inside these commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Scenes must be registered before the first load, since Host.LoadScene looks the builder up
    /// by name. The loop ends at end of input or once a quit has been requested, and a command
    /// whose answer is empty prints nothing.
    /// </summary>
    public static void Main()
    {
        Scenes.Register();
        Host.LoadScene("Menu");
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var answer = Run(line);
            if (answer != "") Console.WriteLine(answer);
        }
    }

    /// <summary>
    /// Every word after the first is parsed as an invariant-culture float, and a word that cannot
    /// be read becomes NaN and clears valid. The guards then check the count: "drag 1 2 3 4" drags
    /// from (1, 2) to (3, 4), while "click 1 x" falls through to the usage message. A blank line
    /// has no words, so FirstOrDefault gives null and nothing is printed.
    /// </summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        var valid = !numbers.Any(float.IsNaN);
        switch (words.FirstOrDefault())
        {
            case null:
                return "";
            // NaN fails the >= 0 test, so wait needs no valid check.
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                Host.Wait(numbers[0]);
                return "";
            case "click" when numbers.Length == 2 && valid:
                Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[0], numbers[1]), 0);
                return "";
            case "drag" when numbers.Length == 4 && valid:
                Drag(new Vector2(numbers[0], numbers[1]), new Vector2(numbers[2], numbers[3]), 5);
                return "";
            case "press" when words.Length > 1:
                return Press(string.Join(" ", words.Skip(1)));
            case "key" when words.Length == 2 && words[1] != "None" && Enum.GetNames<KeyCode>().Contains(words[1]):
                Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                // The key is seen by Input.GetKeyDown only during this one frame, which clears it
                // at its end.
                Host.Frame();
                return "";
            case "look" when words.Length == 1:
                return Look();
            default:
                return "Cannot read \"" + line.Trim() + "\": use wait SECONDS, click X Y, drag X1 Y1 X2 Y2, press NAME, key Escape or look";
        }
    }

    /// <summary>
    /// Runs 2 + steps frames: one for the press, one per move and one for the release. Dragging
    /// from (0, 0) to (10, 0) in 5 steps moves through x = 2, 4, 6, 8 and 10; a click passes 0
    /// steps, so the loop is skipped.
    /// </summary>
    private static void Drag(Vector2 from, Vector2 to, int steps)
    {
        Host.MouseDown(from);
        Host.Frame();
        for (var i = 1; i <= steps; i++)
        {
            Host.MouseMove(new Vector2(from.x + (to.x - from.x) * i / steps, from.y + (to.y - from.y) * i / steps));
            Host.Frame();
        }
        Host.MouseUp();
        Host.Frame();
    }

    private static string Press(string name)
    {
        // Only buttons on active objects are found, and among buttons with the same name the first
        // one found is used.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name);
        if (button == null) return "No button \"" + name + "\" is shown";
        if (!button.interactable) return "The button \"" + name + "\" is not interactable";
        // The click is queued and runs in the following frame, before Update.
        Host.Click(button.onClick);
        Host.Frame();
        return "";
    }

    private static string Look()
    {
        var lines = new List<string>();
        lines.AddRange(Object.FindObjectsOfType<Camera>().Select(c => "camera at " + At(c)));
        lines.AddRange(Object.FindObjectsOfType<Text>().Select(t => $"text \"{t.name}\": {t.text} at {At(t)}"));
        lines.AddRange(Object.FindObjectsOfType<Button>().Select(b => $"button \"{b.name}\"" + (b.interactable ? "" : " (not interactable)")));
        lines.AddRange(Object.FindObjectsOfType<Slider>().Select(s => $"slider \"{s.name}\": {s.value.ToString("0.##", CultureInfo.InvariantCulture)} of {s.maxValue}"));
        lines.AddRange(Object.FindObjectsOfType<SpriteRenderer>().Select(r => $"sprite \"{r.name}\": {r.sprite?.name} at {At(r)}"));
        return string.Join(Environment.NewLine, lines);
    }

    private static string At(Component c) =>
        string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", c.transform.position.x, c.transform.position.y);
}
