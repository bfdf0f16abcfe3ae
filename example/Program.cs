/*
 * Plays Unity's part for the game: registers the scenes built in code, attaches four pads, loads
 * MainMenu, then reads one command a line from standard input until it ends. See README.md for the
 * commands.
 */
using System;
using System.Globalization;
using System.IO;
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class Game
{
    /// <summary>
    /// Game time per step. Wait turns seconds into whole steps of this length, and press and key
    /// hold their input for exactly one step.
    /// </summary>
    public const float FrameTime = 1f / 30f;

    public static void Main()
    {
        new Game().Run(Console.In);
    }

    /// <summary>
    /// Scenes must be registered before LoadScene asks for MainMenu by name. The device list is
    /// emptied and refilled so that pads 1 to 4 in commands are exactly these four devices.
    /// </summary>
    public Game()
    {
        Scenes.Register();
        InputManager.Devices.Clear();
        for (int i = 0; i < 4; i++)
        {
            InputManager.Devices.Add(new InputDevice());
        }
        Engine.LoadScene("MainMenu");
    }

    public void Run(TextReader input)
    {
        string line;
        // Stops only when ReadLine returns null at the end of input. Each line is handled in full,
        // including its waits, before the next is read.
        while ((line = input.ReadLine()) != null)
        {
            Command(line);
        }
    }

    public void Command(string line)
    {
        // A null separator array splits on any whitespace and RemoveEmptyEntries drops the gaps,
        // so extra spaces between words do no harm. Blank lines and lines whose first word starts
        // with # do nothing.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }

        // Each known command returns from inside the switch. An unknown first word, or a missing
        // or unparsable argument caught below, falls through to the message: "wait" alone reads
        // words[1], throws IndexOutOfRangeException and is reported and skipped.
        try
        {
            switch (words[0])
            {
                case "wait":
                    Wait(Number(words[1]));
                    return;
                // Control is looked up again for the release, so the same pad and control go back
                // to 0 after one frame.
                case "press":
                    Control(words).SetValue(1f);
                    Wait(FrameTime);
                    Control(words).SetValue(0f);
                    return;
                case "hold":
                    Control(words).SetValue(1f);
                    return;
                case "release":
                    Control(words).SetValue(0f);
                    return;
                case "stick":
                    // Each axis is clamped to -1..1, so "stick 2 1.5 -0.2" sets pad 2 to (1,
                    // -0.2); the stick keeps that value until the next stick command.
                    Pad(words[1]).SetStick(Mathf.Clamp(Number(words[2]), -1f, 1f), Mathf.Clamp(Number(words[3]), -1f, 1f));
                    return;
                // All keys named after the word go down together, one frame passes, then all go
                // up.
                case "key":
                    Keys(words, true);
                    Wait(FrameTime);
                    Keys(words, false);
                    return;
                case "seed":
                    UnityEngine.Random.InitState(int.Parse(words[1], CultureInfo.InvariantCulture));
                    return;
                case "show":
                    Show();
                    return;
            }
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
        {
        }
        Console.WriteLine("mistyped command, skipped: " + line);
    }

    /// <summary>Runs frames for this many seconds of game time.</summary>
    public void Wait(float seconds)
    {
        // Rounds to the nearest whole frame, with at least one: 0.1 s is 3 frames, 1 s is 30, and
        // 0 or a negative time still runs one.
        int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(FrameTime);
        }
    }

    static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static InputDevice Pad(string word)
    {
        // Pads are numbered from 1, so pad 1 is Devices[0]. A number outside 1..Count throws
        // ArgumentException, which Command reports as mistyped.
        int pad = int.Parse(word, CultureInfo.InvariantCulture);
        if (pad < 1 || pad > InputManager.Devices.Count)
        {
            throw new ArgumentException("no pad " + word);
        }
        return InputManager.Devices[pad - 1];
    }

    static InputControl Control(string[] words)
    {
        // The control name must match an InputControlType member exactly; an unknown name makes
        // Enum.Parse throw ArgumentException.
        return Pad(words[1]).GetControl((InputControlType)Enum.Parse(typeof(InputControlType), words[2]));
    }

    static void Keys(string[] words, bool down)
    {
        for (int i = 1; i < words.Length; i++)
        {
            Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[i]), down);
        }
    }

    /// <summary>Prints each active canvas with its active texts and images, then the sprites, particles and cameras.</summary>
    public static void Show()
    {
        // Two passes over all objects: canvases with their UI trees first, then world sprites,
        // particle systems and cameras, each list in object order.
        foreach (GameObject go in Engine.Objects)
        {
            if (go.activeInHierarchy && go.GetComponent<Canvas>() != null)
            {
                Console.WriteLine("canvas " + go.name);
                ShowUi(go.transform);
            }
        }
        foreach (GameObject go in Engine.Objects)
        {
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            Camera camera = go.GetComponent<Camera>();
            if (!go.activeInHierarchy)
            {
                continue;
            }
            if (sprite != null)
            {
                // The cast to Vector2 drops z, so a camera at z -10 prints only x and y.
                Console.WriteLine("sprite " + go.name + " " + (Vector2)go.transform.position + " " + sprite.color + Rotation(go.transform));
            }
            if (go.GetComponent<ParticleSystem>() != null)
            {
                Console.WriteLine("particles " + go.name + " " + (Vector2)go.transform.position);
            }
            if (camera != null)
            {
                Console.WriteLine("camera " + go.name + " " + (Vector2)go.transform.position + string.Format(CultureInfo.InvariantCulture, " size {0:0.0}", camera.orthographicSize));
            }
        }
    }

    static string Place(Transform transform)
    {
        return " at " + ((RectTransform)transform).anchoredPosition + Rotation(transform);
    }

    static string Rotation(Transform transform)
    {
        return string.Format(CultureInfo.InvariantCulture, " rotation {0:0.0}", transform.eulerAngles.z);
    }

    static void ShowUi(Transform parent)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            GameObject child = parent.GetChild(i).gameObject;
            // An inactive child is skipped with its whole subtree, as is a child holding its own
            // Canvas.
            if (!child.activeSelf || child.GetComponent<Canvas>() != null)
            {
                continue;
            }
            Text text = child.GetComponent<Text>();
            Image image = child.GetComponent<Image>();
            if (text != null && text.enabled)
            {
                // Line breaks become " / " so each text stays on one output line.
                Console.WriteLine("  text " + child.name + ": " + text.text.Replace("\n", " / ") + " " + text.color + Place(child.transform));
            }
            if (image != null && image.enabled)
            {
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  image {0} fill {1:0.00} {2}", child.name, image.fillAmount, image.color) + Place(child.transform));
            }
            ShowUi(child.transform);
        }
    }
}
