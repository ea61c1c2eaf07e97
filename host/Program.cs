// The start: plays the Unity player's part. It registers the scenes and level prefab of Scenes.cs, loads
// the menu, and turns typed commands into clicks, taps, contacts and frames of 0.05 s.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Frame length in seconds; every command that moves time forward runs whole frames of this
    /// size.
    /// </summary>
    const float Step = 0.05f;

    public static void Main()
    {
        Start();
        // ReadLine gives null when input ends, which ends the loop.
        for (string line; (line = Console.ReadLine()) != null;) Run(line);
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Boot(0);
        // One frame right after the menu loads lets its Start methods run before the first command
        // arrives.
        Engine.Frame(Step);
    }

    /// <summary>One typed command: click NAME, tap NAME, hit A B, wait S or show.</summary>
    public static void Run(string line)
    {
        // RemoveEmptyEntries drops runs of spaces, so the word counts below see only real words; a
        // blank line gives no words and returns at case null.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            // The frame count is seconds / 0.05, rounded: wait 3.5 runs 70 frames and wait 0.02
            // runs none. InvariantCulture reads a dot as the decimal point on any locale.
            case "wait" when words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds):
                for (int i = 0; i < Math.Round(seconds / Step); i++) Engine.Frame(Step);
                return;
            case "show" when words.Length == 1:
                foreach (var root in Engine.Objects.Where(o => o.transform.parent == null)) Show(root.transform, "");
                return;
            case "click" or "tap" when words.Length == 2:
            case "hit" when words.Length == 3:
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Each name maps to the first active object with that name, or to null; an inactive object
        // with the same name is passed over.
        var found = words.Skip(1).Select(name => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy)).ToArray();
        // The first unmatched name is reported; the +1 skips the command word.
        int missing = Array.IndexOf(found, null);
        if (missing >= 0)
            Console.WriteLine("no active object named " + words[missing + 1]);
        else if (words[0] == "hit")
            Engine.Contact(found[0], found[1]);
        else if (words[0] == "tap")
        {
            // The frame runs with the press flag set and the pointer on the object's world
            // position, so a raycast at the pointer finds that object's collider.
            Input.mousePosition = found[0].transform.position;
            Engine.Frame(Step, true);
        }
        else
        {
            // The click order is pointer-down handlers, then the listeners only when the button is
            // interactable, then one frame; a locked level button therefore does nothing.
            foreach (var handler in found[0].GetComponents<IPointerDownHandler>()) handler.OnPointerDown(new PointerEventData());
            var button = found[0].GetComponent<Button>();
            if (button != null && button.interactable) button.onClick.Invoke();
            Engine.Frame(Step);
        }
    }

    static void Show(Transform t, string indent)
    {
        // An inactive object hides its whole subtree. Checking activeSelf is enough because the
        // walk starts at roots and stops at the first inactive object.
        if (!t.gameObject.activeSelf) return;
        var parts = t.gameObject.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.ToString());
        Console.WriteLine(indent + t.gameObject.name + " at " + t.position + " rot " + t.eulerAngles.z.ToString("0.##", CultureInfo.InvariantCulture) + ": " + string.Join(", ", parts));
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }
}
