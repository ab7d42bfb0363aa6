// The engine player's part: loads the menu scene and turns typed lines into button presses and the
// passing of time, printing what the screen and speakers would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main is the whole run: Start builds the menu, then each input line is echoed and executed, and
/// Report follows with what changed since the last report.
/// </summary>
public static class Player
{
    /// <summary>What each property reads before anything is set, so a new object prints only what is set.</summary>
    static readonly Dictionary<string, string> unset = new Dictionary<string, string>
    {
        [""] = "hidden", ["text"] = "", ["sprite"] = "none", ["pressable"] = "yes",
        ["at"] = $"{Vector3.zero} facing {Vector3.zero}",
    };

    public static void Start()
    {
        // The builders must be registered before the frame below, because the queued load calls
        // the builder for index 0. That one frame builds the menu, wakes it and sends Start.
        Scenes.Register();
        SceneManager.LoadSceneAsync(0);
        Engine.Run(0);
    }

    public static void Main()
    {
        Start();
        // Holds the last reported value of each object's property. Because it starts empty, the
        // first report prints the whole menu.
        var shown = new Dictionary<(GameObject, string), string>();
        Report(shown);
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine("> " + line);
            Console.Write(Execute(line) is string answer ? answer + "\n" : "");
            Report(shown);
        }
    }

    /// <summary>Runs one typed command; returns why it could not be done, or null.</summary>
    public static string Execute(string line)
    {
        // Runs of spaces collapse, so text typed after type NAME comes back joined by single
        // spaces.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Reading failures land in the catch. A bad number throws FormatException, a bad enum name
        // throws ArgumentException, a Transform name with no object throws
        // InvalidOperationException, and x,y with too few parts throws IndexOutOfRangeException.
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    return null;
                case "click" when words.Length == 2:
                    return Click(words[1]);
                case "type" when words.Length >= 2:
                    // Only a shown object's field counts, so a hidden field of the same name is
                    // skipped. The text is set without running a frame.
                    var field = Named(words[1]).Select(g => g.GetComponent<InputField>()).FirstOrDefault(f => f != null && f.gameObject.activeInHierarchy);
                    if (field == null)
                        return $"{words[1]} is not a shown input field";
                    field.text = string.Join(" ", words.Skip(2));
                    return null;
                case "wait" when words.Length == 2:
                    // wait 1 runs 50 frames of 0.02 s, and wait 0 still runs one.
                    Engine.Run(Number(words[1]));
                    return null;
                case "add" when words.Length >= 3:
                    return Add(words[1], words[2], words.Skip(3));
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException || e is IndexOutOfRangeException)
        {
            return $"cannot read '{line}': {e.Message}";
        }
        // Reached for an unknown command, or for a known one with the wrong number of words.
        return "commands: click NAME, type NAME TEXT, wait SECONDS, add NAME COMPONENT [FIELD=VALUE ...]";
    }

    static IEnumerable<GameObject> Named(string name) => Engine.objects.Where(g => g.name == name);

    /// <summary>
    /// Uses the invariant culture, so 2.5 reads as two and a half on any machine and 2,5 throws.
    /// </summary>
    static float Number(string text) => float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);

    static string Click(string name)
    {
        var buttons = Named(name).Select(g => g.GetComponent<Button>()).Where(b => b != null).ToList();
        if (buttons.Count == 0)
            return $"there is no button {name}";
        // The first button of that name that is both shown and pressable wins.
        var button = buttons.FirstOrDefault(b => b.gameObject.activeInHierarchy && b.interactable);
        if (button == null)
            return buttons.Any(b => b.gameObject.activeInHierarchy) ? $"{name} cannot be pressed" : $"{name} is not shown";
        button.onClick();
        // One frame lets Start messages, coroutines and destruction that follow the press happen
        // before the report.
        Engine.Run(0);
        return null;
    }

    /// <summary>Puts an object holding the component into the scene, with fields of its components set before it wakes.</summary>
    static string Add(string name, string component, IEnumerable<string> settings)
    {
        // Looks for a game type by its full name first, then for an engine type, so AudioSource
        // finds UnityEngine.AudioSource.
        var type = typeof(GameManager).Assembly.GetType(component) ?? typeof(Engine).Assembly.GetType("UnityEngine." + component);
        if (type == null || !typeof(Component).IsAssignableFrom(type))
            return $"there is no component {component}";
        var go = new GameObject(name);
        // The object is kept inactive so AddComponent wakes nothing. The fields are set first, and
        // SetActive(true) then sends Awake and OnEnable with them in place.
        go.SetActive(false);
        go.AddComponent(type);
        foreach (var setting in settings)
        {
            // Splits at the first = only, so a value may itself hold =.
            var pair = setting.Split('=', 2);
            // The first component with a public field of that name takes the value. Transform and
            // components added through RequireComponent are searched too.
            var target = go.GetComponents<Component>().Select(c => (c, field: c.GetType().GetField(pair[0]))).FirstOrDefault(t => t.field != null);
            // A missing field, or a setting with no =, queues the object for destruction at the
            // end of the next frame; until then it stays, hidden.
            if (target.field == null || pair.Length < 2)
            {
                UnityEngine.Object.Destroy(go);
                return $"{component} has no field {pair[0]}";
            }
            target.field.SetValue(target.c, Parse(pair[1], target.field.FieldType));
        }
        go.SetActive(true);
        return null;
    }

    /// <summary>A number, true/false, x,y,z, an enum's name, or another object's name for a Transform.</summary>
    static object Parse(string value, Type type)
    {
        if (type == typeof(Vector3))
        {
            var xyz = value.Split(',').Select(Number).ToArray();
            return new Vector3(xyz[0], xyz[1], xyz[2]);
        }
        if (type == typeof(Transform))
            return Named(value).First().transform;
        if (type.IsEnum)
            return Enum.Parse(type, value);
        if (type == typeof(bool))
            return bool.Parse(value);
        // Every other type goes through a float: 3 becomes int 3, and 2.5 for an int field becomes
        // 2, because Convert rounds to even.
        return Convert.ChangeType(Number(value), type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Yields pairs of property name and printed value. A property appears only if its component
    /// exists, and a disabled Text or Image reads off.
    /// </summary>
    static IEnumerable<(string, string)> State(GameObject g)
    {
        yield return ("", g.activeInHierarchy ? "shown" : "hidden");
        if (g.GetComponent<Text>() is Text text)
            yield return ("text", text.enabled ? text.text : "off");
        if (g.GetComponent<Image>() is Image image)
            yield return ("sprite", image.enabled ? image.sprite?.name ?? "none" : "off");
        if (g.GetComponent<Button>() is Button button)
            yield return ("pressable", button.interactable ? "yes" : "no");
        yield return ("at", $"{g.transform.position} facing {g.transform.eulerAngles}");
    }

    /// <summary>Prints each sound heard, each property that changed since the last report, and each shown object destroyed.</summary>
    static void Report(Dictionary<(GameObject, string), string> last)
    {
        foreach (var clip in AudioSource.heard)
            Console.WriteLine("sound: " + clip.name);
        AudioSource.heard.Clear();
        var now = Engine.objects.SelectMany(g => State(g).Select(s => (key: (g, s.Item1), value: s.Item2))).ToList();
        foreach (var (key, value) in now)
            if ((last.TryGetValue(key, out var old) ? old : unset[key.Item2]) != value)
                Console.WriteLine(key.Item2 == "" ? $"{key.Item1.name}: {value}" : $"{key.Item1.name} {key.Item2}: {value}");
        // A destroyed object reads false yet keeps its name. Only objects last reported as shown
        // print gone, since a hidden one vanishing changes nothing seen.
        foreach (var ((g, property), value) in last)
            if (!g && property == "" && value == "shown")
                Console.WriteLine($"{g.name}: gone");
        // The map is replaced wholesale, so destroyed objects drop out and are reported gone only
        // once.
        last.Clear();
        foreach (var (key, value) in now)
            last[key] = value;
    }
}
