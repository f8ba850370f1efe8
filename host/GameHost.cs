/*
 * Runs the game from text commands on standard input. Main hands each line to Run, which splits it
 * into words and acts on them: it runs engine frames, sends fake touches or a Back key press,
 * calls a scene script by reflection, or prints what is visible. The constructor fills the scene
 * and prefab tables, so it has to run before Start loads the first scene. Commands that move time
 * do so only through Engine.Frame. Run returns false once Engine.QuitRequested is set, and that
 * ends Main's loop.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the Unity player's part: loads "Food Rush", runs frames of 0.02 s, feeds the player's
/// touches, Back key and button presses to the scripts and prints what the screen would show.
/// </summary>
public class GameHost
{
    readonly TextWriter output;

    public GameHost(TextWriter output)
    {
        this.output = output;
        // Start's LoadSceneNow("Food Rush") looks the scene up in the builder table this call
        // fills.
        Scenes.Register();
    }

    public void Start() => Engine.LoadSceneNow("Food Rush");

    public void Wait(float seconds)
    {
        // The frame count is Math.Round(seconds / FrameTime). With 0.02 s frames, "wait 1" runs 50
        // frames, while "wait 0.01" gives 0.5, which rounds to the even 0 and runs none. The loop
        // also stops early once the game asks to quit.
        for (int i = 0; i < Math.Round(seconds / Engine.FrameTime) && !Engine.QuitRequested; i++) Engine.Frame();
    }

    /// <summary>One finger: down, moved along, lifted, a frame each.</summary>
    public void Touch(Vector2 from, Vector2 to)
    {
        // Each phase gets a frame of its own, so the scripts see Began, Moved and Ended in
        // separate updates; the Moved point is halfway between the two ends.
        Input.SetTouch(TouchPhase.Began, from);
        Engine.Frame();
        Input.SetTouch(TouchPhase.Moved, Vector2.Lerp(from, to, 0.5f));
        Engine.Frame();
        Input.SetTouch(TouchPhase.Ended, to);
        Engine.Frame();
    }

    public void Tap() => Touch(new Vector2(540, 960), new Vector2(540, 960));

    public void Swipe(string direction)
    {
        // Every swipe starts at the same point and moves 200 units. Up raises y, since screen y
        // grows upward, and any other word throws.
        var from = new Vector2(540, 960);
        var to = direction switch
        {
            "up" => new Vector2(540, 1160),
            "down" => new Vector2(540, 760),
            "right" => new Vector2(740, 960),
            _ => throw new ArgumentException("swipe up, down or right"),
        };
        Touch(from, to);
    }

    public void Escape()
    {
        Input.SetKeyDown(KeyCode.Escape);
        Engine.Frame();
    }

    /// <summary>The object at a path such as "UI/Menu/Main Menu", active or not.</summary>
    public static GameObject Find(string path)
    {
        var parts = path.Split('/');
        // The first segment picks the first scene root of that name, and the rest go through
        // Transform.Find, which also finds inactive children. Any missing step ends the walk and
        // gives null.
        var t = Engine.Roots.FirstOrDefault(r => r.name == parts[0])?.transform;
        for (int i = 1; i < parts.Length && t != null; i++) t = t.Find(parts[i]);
        return t?.gameObject;
    }

    /// <summary>Presses the control wired to Method on the scripts of the object at path.</summary>
    public void Click(string path, string method, string argument = null)
    {
        var go = Find(path) ?? throw new ArgumentException("no object at " + path);
        int count = argument == null ? 0 : 1;
        foreach (var script in go.GetComponents<MonoBehaviour>())
        {
            // Scripts are tried in GetComponents order, and the first one wins if it has a public
            // instance method of that name with one parameter when an argument is given, or none
            // otherwise.
            var m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == count);
            if (m == null) continue;
            // The argument text is converted to the parameter's type with invariant culture, so
            // "0.5" becomes the float 0.5. Text that cannot convert throws FormatException, which
            // Main reports.
            var args = count == 0 ? null : new[] { Convert.ChangeType(argument, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            try { m.Invoke(script, args); }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the script is kept in Engine.Exceptions and printed
                // to standard error, and the host carries on.
                Engine.Exceptions.Add(e.InnerException);
                Console.Error.WriteLine(e.InnerException);
            }
            return;
        }
        throw new ArgumentException("no script at " + path + " has " + method);
    }

    /// <summary>Each active object with a text, a picture, an animation clip or a collider; then the music.</summary>
    public void Show()
    {
        foreach (var root in Engine.Roots) Show(root, root.name);
        var music = Find("General/Music")?.GetComponent<AudioSource>();
        if (music != null) output.WriteLine("music: " + (music.clip?.name ?? "none") + " at volume " + music.volume.ToString("0.00", CultureInfo.InvariantCulture));
        var sound = Find("General/Sounds")?.GetComponent<AudioSource>().LastOneShot;
        if (sound != null) output.WriteLine("last sound: " + sound.name);
    }

    void Show(GameObject go, string path)
    {
        // activeSelf is checked before the children are visited, so an inactive object hides its
        // whole subtree even where the children are active themselves.
        if (!go.activeSelf) return;
        var parts = new System.Collections.Generic.List<string>();
        var text = go.GetComponent<TextMeshProUGUI>();
        // Blue below 0.5 marks text as yellow: white (1, 1, 1) prints plain, and yellow (1, 1, 0)
        // gets the note.
        if (text != null && text.enabled && text.text != "") parts.Add("\"" + text.text + "\"" + (text.color.b < 0.5f ? " (yellow)" : ""));
        var image = go.GetComponent<Image>();
        // A red channel of exactly 0 is printed as black.
        if (image?.sprite != null) parts.Add("sprite " + image.sprite.name + (image.color.r == 0 ? " (black)" : ""));
        var anim = go.GetComponent<Animation>();
        if (anim?.LastClip != null) parts.Add("clip " + anim.LastClip);
        // World position, cut down to x and y.
        if (go.GetComponent<BoxCollider2D>() != null) parts.Add("at " + (Vector2)go.transform.position);
        if (parts.Count > 0) output.WriteLine(path + ": " + string.Join(", ", parts));
        for (int i = 0; i < go.transform.childCount; i++)
        {
            var child = go.transform.GetChild(i).gameObject;
            Show(child, path + "/" + child.name);
        }
    }

    /// <summary>Runs one command line; false once the game has quit.</summary>
    public bool Run(string line)
    {
        // Quoted text counts as one word and loses its quotes: click "UI/Menu/Main Menu" Play
        // gives click, UI/Menu/Main Menu and Play.
        var words = Regex.Matches(line.Trim(), "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case "tap": Tap(); break;
            case "swipe": Swipe(words[1]); break;
            case "escape": Escape(); break;
            // Words after the method name are joined back with single spaces into one argument. A
            // command short of words throws IndexOutOfRangeException, which Main reports.
            case "click": Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null); break;
            case "show": Show(); break;
            case "quit": Application.Quit(); break;
            default: output.WriteLine("commands: wait SECONDS, tap, swipe up|down|right, escape, click \"PATH\" Method [argument], show, quit"); break;
        }
        return !Engine.QuitRequested;
    }
}

public static class Program
{
    public static void Main()
    {
        var host = new GameHost(Console.Out);
        host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            bool goOn;
            try { goOn = host.Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                // Only these three kinds of exception are reported and skipped; any other ends the
                // program.
                Console.Out.WriteLine(e.Message);
                goOn = true;
            }
            // Printed after every command, failed ones included, to mark where its output ends.
            Console.Out.WriteLine(">");
            if (!goOn) return;
        }
        // Reached when input ends without a quit command.
        Application.Quit();
    }
}
