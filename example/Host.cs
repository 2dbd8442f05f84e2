using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: starts the first scene, runs the frames, passes on the player's touches
/// and the other phones' moves, and shows the screen as text.
/// </summary>
public static class Host
{
    public static void Start()
    {
        Scenes.Install();
        SceneManager.LoadScene(Scenes.First);
        FrameDriver.Step();
    }

    /// <summary>
    /// Runs one input line, then frames until the scene has loaded and started, then returns the
    /// screen.
    /// </summary>
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var rest = words.Length > 1 ? line.Trim().Substring(words[0].Length + 1) : string.Empty;
        try
        {
            switch (words.FirstOrDefault())
            {
                case "click":
                    Click(rest);
                    break;
                case "tap":
                    Tap(float.Parse(words[1]), float.Parse(words[2]));
                    break;
                case "wait":
                    FrameDriver.Run(float.Parse(words[1]));
                    break;
                case "join":
                    Console.WriteLine("Phone " + OtherPhones.Join() + " joined");
                    break;
                case "leave":
                    OtherPhones.Leave(int.Parse(words[1]));
                    break;
                case "drop":
                    OtherPhones.DropThisPhone();
                    break;
                case "call":
                    Call(int.Parse(words[1]), words[2], words.Skip(3).ToArray());
                    break;
                case "broadcast":
                    OtherPhones.Broadcast(rest);
                    break;
                case "match":
                    OtherPhones.CreateMatch(rest);
                    break;
                default:
                    Console.WriteLine("Unknown input: " + line);
                    break;
            }
        }
        catch (Exception exception)
        {
            Console.WriteLine("Error: " + exception.Message);
        }
        do
        {
            FrameDriver.Step();
        }
        while (!FrameDriver.Settled);
        return Screen();
    }

    /// <summary>
    /// The active scene, then each visible text and image with a sprite in hierarchy order, then
    /// the visible buttons.
    /// </summary>
    public static string Screen()
    {
        var lines = new List<string> { "-- " + SceneManager.GetActiveScene().name + " --" };
        var buttons = new List<string>();
        foreach (var visible in Visible())
        {
            var text = visible.GetComponent<Text>();
            if (text != null && text.enabled)
            {
                lines.Add(visible.name + ": " + text.text.Replace("\n", "\\n"));
            }
            if (visible.GetComponent<Button>() != null)
            {
                buttons.Add("[" + visible.name + "]");
            }
            var image = visible.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null)
            {
                lines.Add(visible.name + ": " + image.sprite.name);
            }
        }
        lines.Add("Buttons: " + string.Join(" ", buttons));
        return string.Join(Environment.NewLine, lines);
    }

    /// <summary>
    /// The last visible object of that name: the one drawn on top.
    /// </summary>
    public static GameObject Find(string name)
    {
        return Visible().LastOrDefault(o => o.name == name);
    }

    private static IEnumerable<GameObject> Visible()
    {
        return SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(Tree);
    }

    private static IEnumerable<GameObject> Tree(GameObject gameObject)
    {
        if (!gameObject.activeInHierarchy)
        {
            return Enumerable.Empty<GameObject>();
        }
        return new[] { gameObject }.Concat(Enumerable.Range(0, gameObject.transform.childCount)
            .SelectMany(i => Tree(gameObject.transform.GetChild(i).gameObject)));
    }

    /// <summary>
    /// Pointer down, up and click on the enabled handlers of the visible button of that name.
    /// </summary>
    public static void Click(string name)
    {
        var button = Visible().LastOrDefault(o => o.name == name && o.GetComponent<Button>() != null);
        if (button == null)
        {
            Console.WriteLine("No visible button " + name);
            return;
        }
        var eventData = new PointerEventData { position = button.transform.localPosition };
        var handlers = button.GetComponents<Behaviour>().Where(b => b.isActiveAndEnabled).ToList();
        handlers.OfType<IPointerDownHandler>().ToList().ForEach(h => h.OnPointerDown(eventData));
        handlers.OfType<IPointerUpHandler>().ToList().ForEach(h => h.OnPointerUp(eventData));
        handlers.OfType<IPointerClickHandler>().ToList().ForEach(h => h.OnPointerClick(eventData));
    }

    /// <summary>
    /// One finger down for a frame, then up for a frame.
    /// </summary>
    public static void Tap(float x, float y)
    {
        FrameDriver.SetTouches(new Touch(x, y, TouchPhase.Began));
        FrameDriver.Step();
        FrameDriver.SetTouches(new Touch(x, y, TouchPhase.Ended));
        FrameDriver.Step();
        FrameDriver.SetTouches();
    }

    /// <summary>
    /// A request from this phone (0) or from a joined phone, its arguments given as text.
    /// </summary>
    public static void Call(int phone, string method, string[] arguments)
    {
        var monkey = phone == 0 ? GlobalSettings.NetworkedMonkey : OtherPhones.GamePlayer(phone).GetComponent<INetworkedMonkey>();
        foreach (var candidate in typeof(INetworkedMonkey).GetMethods().Where(m => m.Name == method && m.GetParameters().Length >= arguments.Length))
        {
            object[] values;
            try
            {
                values = candidate.GetParameters().Select((p, i) => i >= arguments.Length ? p.DefaultValue
                    : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, arguments[i], true)
                    : Convert.ChangeType(arguments[i], p.ParameterType)).ToArray();
            }
            catch (FormatException)
            {
                continue;
            }
            candidate.Invoke(monkey, values);
            return;
        }
        Console.WriteLine("No request " + method + " with those arguments");
    }
}
