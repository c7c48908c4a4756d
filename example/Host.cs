/*
 * Drives the game from text commands and reports its state as one line of text. Begin must run
 * first: it sets the scene list and runs one frame so that scene 0 is built. Run then either
 * invokes a UI listener directly or steps frames with a set of keys held. Line reads the scene and
 * clears the sounds and animator triggers it reports, so each is printed only once. It also keeps
 * each renderer's colour and each animator's enabled flag, so only changes since the previous call
 * are printed; calling Line once after each Run keeps "since the last line" true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: loads scene 0, runs each input command as frames or pointer events, and prints a
// line of what the screen shows.
public static class Host
{
    /// <summary>
    /// Holds each renderer's material colour as of the previous Line. A renderer with no entry yet
    /// prints nothing, so a renderer only prints on a later call whose colour differs.
    /// </summary>
    private static readonly Dictionary<Renderer, Color> colors = new();
    /// <summary>
    /// Holds each animator's enabled flag as of the previous Line. Only a false-to-true change
    /// prints "NAME enabled"; an animator seen for the first time prints nothing even if it is
    /// enabled.
    /// </summary>
    private static readonly Dictionary<Animator, bool> enabledAnimators = new();

    public static void Begin()
    {
        // Makes the F0/F2 numbers in Line print with a dot, for example 0.30, whatever the
        // machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.scenes = Scenes.BuildList;
        SceneManager.LoadScene(0);
        // LoadScene only marks the scene as pending; this frame builds it, so the first Line
        // already shows scene 0.
        Engine.Frame();
    }

    // "KEY KEY … N" holds the keys for N frames; "click", "hover" or "leave" NAME points at the
    // scene's button NAME; "type TEXT" writes into the input field. Returns what it did not know.
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words.Skip(1));
        // Everything after the first word is treated as one name, and the first active object with
        // that name is used. It is looked up for every command, including key commands, and is
        // null when nothing matches.
        GameObject target = Engine.All<Transform>().Find(t => t.name == rest)?.gameObject;
        // Any first word other than "hover" gives PointerExit; the value is only used by the
        // hover/leave case below.
        EventTriggerType pointer = words.FirstOrDefault() == "hover" ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit;
        switch (words.FirstOrDefault())
        {
            // A blank line has no words, which also keeps words[^1] below from running on an empty
            // array.
            case null:
                return null;
            case "click" when target?.GetComponent<Button>() != null:
                target.GetComponent<Button>().onClick.Invoke();
                return null;
            case "hover" or "leave" when target?.GetComponent<EventTrigger>() != null:
                target.GetComponent<EventTrigger>().triggers.FindAll(t => t.eventID == pointer).ForEach(t => t.callback.Invoke());
                return null;
            // Reached when the named object is missing, is inactive, or lacks the needed
            // component.
            case "click" or "hover" or "leave":
                return "no button " + rest;
            // Engine.All only sees active objects, so this fails while the password panel is
            // hidden. The command then falls through to the key parse below, which reports it as
            // unknown unless it happens to read as keys and a count.
            case "type" when Engine.All<Text>().Find(t => t.name == "InputField") is Text field:
                field.text = rest;
                return null;
        }
        // For "W Space 30", frames is 30 and W and Space are held on each of the 30 frames. "5"
        // alone runs 5 frames with no key held, and a negative count runs none.
        if (!int.TryParse(words[^1], out int frames) || !words.SkipLast(1).All(word => Enum.TryParse(word, out KeyCode _)))
        {
            return "unknown: " + line;
        }
        KeyCode[] keys = words.SkipLast(1).Select(Enum.Parse<KeyCode>).ToArray();
        // Stops early once the game has quit, so the remaining frames are dropped.
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame(keys);
        }
        return null;
    }

    // What the screen shows; the sounds, triggers, plays and changes are those since the last line.
    public static string Line()
    {
        List<string> parts = new() { "scene " + Engine.sceneIndex };
        CharacterController player = UnityEngine.Object.FindObjectOfType<CharacterController>();
        if (player)
        {
            // Speed stays 0 when the animator has no "speed" float.
            player.GetComponent<Animator>().floats.TryGetValue("speed", out float speed);
            parts.Add($"player {player.transform.position} facing {player.transform.eulerAngles.y:F0} speed {speed:F2}");
        }
        // Alpha is appended only while it is below 1, for example "StartText "Start" alpha 0.3".
        parts.AddRange(Engine.All<Text>().Select(t => $"{t.name} \"{t.text}\"" + (t.color.a < 1 ? $" alpha {t.color.a:F1}" : "")));
        parts.AddRange(Engine.All<TextMeshProUGUI>().Select(t => $"{t.name} \"{t.text}\""));
        parts.AddRange(Engine.All<Image>().Select(i => $"{i.name} fill {i.fillAmount:F2}"));
        parts.AddRange(GUI.labels.Select(label => $"gui \"{label}\""));
        foreach (AudioSource source in Engine.All<AudioSource>())
        {
            parts.AddRange(source.played.Select(p => $"sound {p.clip.name} pitch {p.pitch:F2}"));
            // Clearing after reading makes each played sound appear in exactly one line.
            source.played.Clear();
        }
        foreach (Animator animator in Engine.All<Animator>())
        {
            parts.AddRange(animator.triggers.Select(t => $"{animator.name} trigger {t}"));
            animator.triggers.Clear();
            parts.AddRange(enabledAnimators.TryGetValue(animator, out bool was) && !was && animator.enabled ? new[] { animator.name + " enabled" } : new string[0]);
            enabledAnimators[animator] = animator.enabled;
        }
        foreach (Renderer renderer in Engine.All<Renderer>())
        {
            parts.AddRange(colors.TryGetValue(renderer, out Color was) && !was.Equals(renderer.material.color) ? new[] { $"{renderer.name} {renderer.material.color}" } : new string[0]);
            colors[renderer] = renderer.material.color;
        }
        GameManager manager = GameManager.instance;
        if (manager)
        {
            // Each of the two objects is listed only while it is active in the hierarchy.
            parts.AddRange(new[] { manager.rawImage, manager.blackImage }.Where(o => o.activeInHierarchy).Select(o => o.name + " shown"));
            parts.AddRange(manager.videoPlayer.plays > 0 ? new[] { "glitch video played" } : new string[0]);
            // Reset so that "glitch video played" reports only the plays since the previous line.
            manager.videoPlayer.plays = 0;
        }
        parts.Add("cursor " + Cursor.lockState);
        return string.Join(" | ", parts);
    }
}
