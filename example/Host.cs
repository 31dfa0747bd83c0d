/*
 * Start registers the three scene builders of Scenes.cs in Engine.Scenes under indexes 0 to 2 and
 * loads one. Command then splits each typed line into words and dispatches on the first word.
 * Input commands set fields of Input and step Engine.Frame by FrameTime. A press calls the handler
 * stored in Buttons directly, with no pointer input. The builders fill Buttons and NewScene clears
 * it, so it holds just the loaded scene's buttons.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: loads the scenes that Scenes.cs builds, runs frames at a fixed rate, and turns
/// typed commands into the input that a player would give. Game time runs only in commands.
/// </summary>
public static partial class Host
{
    /// <summary>
    /// Each frame the host runs advances this much game time, so wait 4 runs 120 frames.
    /// </summary>
    public const float FrameTime = 1 / 30f;

    // The loaded scene's buttons by object name, and the handler each one is wired to.
    static readonly Dictionary<string, Action> Buttons = new Dictionary<string, Action>();

    public static void Start(int Scene)
    {
        Engine.Scenes[0] = Splash;
        Engine.Scenes[1] = City;
        Engine.Scenes[2] = LevelGame;
        Engine.LoadScene(Scene);
    }

    static void Say(string Text) => Debug.Output(Text);

    public static GameObject Find(string Name) => UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(T => T.name == Name)?.gameObject;

    /// <summary>Runs one typed command; false when the player quits.</summary>
    public static bool Command(string Line)
    {
        // RemoveEmptyEntries allows several spaces between words. Rest joins the words after the
        // command with single spaces, so a name such as Level (1) reaches press, tap and look
        // whole.
        string[] Words = Line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (Words.Length == 0) return true;
        string Rest = string.Join(" ", Words.Skip(1));
        GameManager GM = UnityEngine.Object.FindObjectOfType<GameManager>();
        try
        {
            switch (Words[0])
            {
                case "wait": Wait(Number(Words[1])); break;
                case "press": Press(Rest); break;
                // tap takes the whole rest as one name and touches one point. swipe treats each
                // word as a separate name, so it cannot name objects that contain spaces.
                case "tap": Drag(Rest); break;
                case "swipe": Drag(Words.Skip(1).ToArray()); break;
                case "stick": Stick(Number(Words[1]), Number(Words[2]), Number(Words[3])); break;
                case "key":
                    Input.KeysDown.Add(Enum.Parse<KeyCode>(Words[1]));
                    Engine.Frame(FrameTime);
                    break;
                case "finish" when GM != null: GM.StartCoroutine(GM.LevelFinished()); break;
                case "fail" when GM != null: GM.StartCoroutine(GM.GameOver()); break;
                case "cents" when GM != null: Say(GM.CentsToString(int.Parse(Words[1]))); break;
                case "look": Look(Seen(Rest)?.transform); break;
                case "show": Show(); break;
                case "quit": return false;
                default: Say("Unknown command here: " + Line); break;
            }
        }
        catch (Exception E) when (E is FormatException || E is IndexOutOfRangeException || E is ArgumentException)
        {
            Say("Could not do '" + Line + "': " + E.Message);
        }
        return true;
    }

    static float Number(string Word) => float.Parse(Word, CultureInfo.InvariantCulture);

    static void Wait(float Seconds)
    {
        // Runs Round(Seconds * 30) frames. For example, wait 0.1 runs 3 frames, while wait 0.01
        // rounds to 0 and runs none.
        for (int i = 0; i < Math.Round(Seconds / FrameTime); i++) Engine.Frame(FrameTime);
    }

    static GameObject Seen(string Name)
    {
        GameObject G = Find(Name);
        if (G == null) Say(Name + " is not on the screen");
        return G;
    }

    static void Press(string Name)
    {
        if (Seen(Name) == null) return;
        if (!Buttons.ContainsKey(Name)) Say(Name + " is not a button");
        else Buttons[Name]();
    }

    /// <summary>Touches the screen where each named object is seen, one frame each, then lets go.</summary>
    static void Drag(params string[] Names)
    {
        List<Vector3> Points = new List<Vector3>();
        foreach (string Name in Names)
        {
            GameObject G = Seen(Name);
            // A missing or out-of-view name stops the whole gesture before Touch, so no partial
            // touch is made.
            if (G == null) return;
            Vector3 P = Camera.main.WorldToScreenPoint(G.transform.position);
            if (P.z <= 0 || P.x < 0 || P.y < 0 || P.x > Screen.width || P.y > Screen.height)
            {
                Say(Name + " is out of the camera's view");
                return;
            }
            Points.Add(P);
        }
        Touch(Points);
    }

    static void Touch(List<Vector3> Points)
    {
        // Each point gets one frame with the button held, and a last frame releases it, so a tap
        // takes two frames.
        Input.MouseDown = true;
        foreach (Vector3 P in Points)
        {
            Input.MouseHeld = true;
            Input.mousePosition = P;
            Engine.Frame(FrameTime);
        }
        Input.MouseHeld = false;
        Engine.Frame(FrameTime);
    }

    /// <summary>Drags the joystick from its centre by (X, Y) of its radius, and holds it there.</summary>
    static void Stick(float X, float Y, float Seconds)
    {
        Joystick J = UnityEngine.Object.FindObjectOfType<Joystick>();
        if (J == null)
        {
            Say("The joystick is not on the screen");
            return;
        }
        Vector3 Held = new Vector3(J.Center.x + X * J.Radius, J.Center.y + Y * J.Radius, 0);
        // The first point is the centre, where the joystick's drag has to begin; then Held repeats
        // for Round(Seconds * 30) frames. With Center (100, 100) and Radius 80, stick 0.5 -1 1
        // holds (140, 20) for 30 frames.
        Touch(new[] { (Vector3)J.Center }.Concat(Enumerable.Repeat(Held, (int)Math.Round(Seconds / FrameTime))).ToList());
    }

    static void Look(Transform T)
    {
        if (T != null) Say(T.name + " at " + T.position + ", turned " + T.eulerAngles + ", scale " + T.localScale);
    }

    static string Path(Transform T) => T.parent == null ? T.name : Path(T.parent) + "/" + T.name;

    /// <summary>Prints every shown graphic, text and mesh of the screen, by its path.</summary>
    static void Show()
    {
        foreach (Transform T in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            Graphic G = T.GetComponent<Graphic>();
            Renderer R = T.GetComponent<Renderer>();
            TextMeshPro Tmp = T.GetComponent<TextMeshPro>();
            string Line = Path(T);
            if (G is Text Tx) Line += ": " + Tx.text;
            if (G is Image I && I.sprite != null) Line += " [" + I.sprite + "]";
            if (G is RawImage Raw) Line += " [" + Raw.texture + "]";
            if (R is MeshRenderer && R.material.name != "") Line += " [" + R.material + "]";
            if (Tmp != null) Line += ": " + Tmp.text;
            // A path is printed only when one of its Graphic, Renderer or TextMeshPro is enabled,
            // so objects without these never appear.
            if ((G != null && G.enabled) || (R != null && R.enabled) || (Tmp != null && Tmp.enabled)) Say(Line);
        }
    }
}
