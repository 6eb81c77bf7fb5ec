// The host: stands in for the Unity player that loads the game's scenes and sends it frames and
// the player's input. It reads one command a line; see README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Host
{
    /// <summary>
    /// Fixed step for every frame the host runs: 30 frames make one second of game time.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    private readonly TextWriter output;

    public Host(TextWriter output)
    {
        this.output = output;
    }

    /// <summary>
    /// Runs one command per input line until the game asks to quit, input ends, or a line reads
    /// quit (spaces around it allowed); Engine.Shutdown follows in each of these cases.
    /// </summary>
    public static void Main(string[] args)
    {
        Host host = new Host(Console.Out);
        host.Start(args.Length > 0 ? args[0] : "scene_start");
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            host.Execute(line);
        }
        Engine.Shutdown();
    }

    /// <summary>
    /// Registers the scenes and prefabs, loads the scene and runs it until the game's scene is
    /// active and started (scene_main, when it is scene_start), with what its Starts showed started too.
    /// </summary>
    public void Start(string scene = "scene_start")
    {
        Scenes.Register();
        SceneManager.LoadScene(scene);
        string game = scene == "scene_start" ? "scene_main" : scene;
        // Stops as soon as the game's scene is active; if it never is, it gives up after 3000
        // frames, 100 seconds of game time, without saying so.
        for (int i = 0; i < 3000 && SceneManager.GetActiveScene().name != game; i++)
        {
            Engine.Frame(FrameTime);
        }
        Engine.Frame(FrameTime);
        Engine.Frame(FrameTime);
    }

    /// <summary>
    /// Runs one command, then one frame.
    /// </summary>
    public void Execute(string line)
    {
        List<string> words = Split(line);
        if (words.Count == 0)
        {
            return;
        }
        // For wait and key the second word is seconds or a key name, not a path; Find still runs
        // on it and its result is ignored. Find only sees active objects.
        string path = words.Count > 1 ? words[1] : null;
        GameObject target = path == null ? null : GameObject.Find(path);
        switch (words[0])
        {
            case "wait":
                // The loop stops at 1 because the frame that closes Execute is the last one: wait
                // 1 rounds to 30, so 29 frames run here plus that one; wait 0.01 rounds to 0 and
                // still gets that single frame.
                for (int i = (int)Math.Round(float.Parse(path, CultureInfo.InvariantCulture) / FrameTime); i > 1; i--)
                {
                    Engine.Frame(FrameTime);
                }
                break;
            case "click":
                if (Found(target, path))
                {
                    // Pointer copies Input.mousePosition into each event, so the pointer is placed
                    // on the target before sending.
                    Input.mousePosition = target.transform.position;
                    Send<IPointerClickHandler>(target, h => h.OnPointerClick(Pointer()));
                }
                break;
            case "drag":
                // The destination is x,y or the path of an object whose position is used; when the
                // target is missing too, only the target is reported.
                Vector3? to = words.Count > 2 ? Point(words[2]) : null;
                if (!Found(target, path))
                {
                    break;
                }
                if (to == null)
                {
                    output.WriteLine("no place " + (words.Count > 2 ? words[2] : ""));
                    break;
                }
                // Down and begin-drag carry the target's position, the rest carry the destination;
                // CatData.OnDrag moves the animal to Input.mousePosition and OnEndDrag passes it
                // to Game.OnPointerUp, so the pointer must move before the drag event.
                Input.mousePosition = target.transform.position;
                Send<IPointerDownHandler>(target, h => h.OnPointerDown(Pointer()));
                Send<IBeginDragHandler>(target, h => h.OnBeginDrag(Pointer()));
                Input.mousePosition = to.Value;
                Send<IDragHandler>(target, h => h.OnDrag(Pointer()));
                Send<IEndDragHandler>(target, h => h.OnEndDrag(Pointer()));
                Send<IPointerUpHandler>(target, h => h.OnPointerUp(Pointer()));
                break;
            case "toggle":
                if (Found(target, path))
                {
                    Toggle toggle = target.GetComponent<Toggle>();
                    // Setting isOn lets the Toggle raise its change event, so listeners such as
                    // the album's page toggles fire.
                    toggle.isOn = !toggle.isOn;
                }
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), path, true));
                break;
            case "send":
                if (Found(target, path))
                {
                    if (words.Count > 3)
                    {
                        // The fourth word, if any, is the one string argument of the message named
                        // by the third.
                        target.SendMessage(words[2], words[3]);
                    }
                    else
                    {
                        target.SendMessage(words[2]);
                    }
                }
                break;
            case "show":
                if (path == null)
                {
                    // Root objects are printed whether active or not, since Show only checks the
                    // children it walks into.
                    foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                    {
                        Show(root, 0);
                    }
                }
                else if (Found(target, path))
                {
                    Show(target, 0);
                }
                break;
            default:
                output.WriteLine("unknown command: " + words[0]);
                break;
        }
        // Every command ends with one frame, even an unknown one or one whose target is missing;
        // only an empty line returns before it.
        Engine.Frame(FrameTime);
    }

    private bool Found(GameObject target, string path)
    {
        if (target == null)
        {
            output.WriteLine("no active object " + path);
        }
        return target != null;
    }

    private static PointerEventData Pointer()
    {
        return new PointerEventData { position = Input.mousePosition };
    }

    /// <summary>
    /// Hands an event to the nearest object, from the target up, with a handler of its kind, as the
    /// event system does; an exception is logged and the game goes on.
    /// </summary>
    private static void Send<T>(GameObject target, Action<T> call) where T : class
    {
        // Stops at the first object, from the target up, that has any handler of T: all of its
        // handlers are called and none above it, even if every call threw; with none up to the
        // root, the event is dropped silently.
        for (Transform t = target.transform; t != null; t = t.parent)
        {
            T[] handlers = t.GetComponents<T>();
            if (handlers.Length == 0)
            {
                continue;
            }
            foreach (T handler in handlers)
            {
                try
                {
                    call(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return;
        }
    }

    private static Vector3? Point(string place)
    {
        // Exactly one comma means numbers, so 120,-40 gives (120, -40, 0), and an object name
        // holding one comma is never looked up; anything else is a path, and gives null when no
        // active object matches.
        string[] xy = place.Split(',');
        if (xy.Length == 2)
        {
            return new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture), 0);
        }
        GameObject target = GameObject.Find(place);
        return target == null ? null : target.transform.position;
    }

    /// <summary>
    /// Prints an active object and its active children, indented: position, Text, Image sprite (its
    /// path under Resources), colour and fill, AudioSource clip, playing and volume, Toggle state and
    /// Button enabled.
    /// </summary>
    private void Show(GameObject obj, int depth)
    {
        StringBuilder line = new StringBuilder();
        Vector3 p = obj.transform.position;
        // Two spaces of indent per depth; Math.Round's default to-even rule prints 2.5 as 2 and
        // 3.5 as 4.
        line.Append(' ', depth * 2).Append(obj.name).Append(" (").Append(Math.Round(p.x)).Append(", ").Append(Math.Round(p.y)).Append(')');
        Text text = obj.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            line.Append(" text=\"").Append(text.text).Append('"');
        }
        Image image = obj.GetComponent<Image>();
        if (image != null)
        {
            // A sprite is named by its path when it has one, else by its name; color shows only
            // when not white, and fill only below 1 with two decimals, so 0.456 prints 0.46.
            line.Append(" sprite=").Append(image.sprite == null ? "none" : image.sprite.path ?? image.sprite.name);
            if (image.color != Color.white)
            {
                line.Append(" color=").Append(image.color);
            }
            if (image.fillAmount < 1)
            {
                line.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        AudioSource audio = obj.GetComponent<AudioSource>();
        if (audio != null)
        {
            line.Append(" clip=").Append(audio.clip == null ? "none" : audio.clip.name).Append(audio.isPlaying ? " playing" : "");
            if (audio.volume < 1)
            {
                line.Append(" volume=").Append(audio.volume.ToString("0.00", CultureInfo.InvariantCulture));
            }
        }
        Toggle toggle = obj.GetComponent<Toggle>();
        if (toggle != null)
        {
            line.Append(toggle.isOn ? " on" : " off");
        }
        Button button = obj.GetComponent<Button>();
        if (button != null)
        {
            line.Append(button.enabled ? " button" : " button disabled");
        }
        output.WriteLine(line);
        // Only children that are active themselves are printed and walked, so a hidden page hides
        // its whole subtree from the listing.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            if (child.activeSelf)
            {
                Show(child, depth + 1);
            }
        }
    }

    /// <summary>
    /// Splits on spaces outside double quotes: quotes only switch the mode and are dropped, runs of
    /// spaces give no empty words, and the appended space flushes the last word. send Game "Set
    /// Gold" 5 gives send, Game, Set Gold, 5; a bare "" gives no word.
    /// </summary>
    private static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = new StringBuilder();
        bool quoted = false;
        foreach (char c in line.Trim() + " ")
        {
            if (c == '"')
            {
                quoted = !quoted;
            }
            else if (c == ' ' && !quoted)
            {
                if (word.Length > 0)
                {
                    words.Add(word.ToString());
                }
                word.Clear();
            }
            else
            {
                word.Append(c);
            }
        }
        return words;
    }
}
