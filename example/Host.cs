using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads scene 0, runs each input command as frames or pointer events, and
/// prints a line of what the screen shows.
/// </summary>
public static class Host
{
    private static readonly Dictionary<Renderer, Color> colors = new Dictionary<Renderer, Color>();
    private static readonly Dictionary<Animator, bool> enabledAnimators = new Dictionary<Animator, bool>();

    public static void Begin()
    {
        Engine.scenes = Scenes.BuildList;
        SceneManager.LoadScene(0);
        Engine.Frame();
    }

    /// <summary>
    /// "KEY KEY … N" holds the keys for N frames; "click", "hover" or "leave" NAME points at the
    /// scene's button NAME; "type TEXT" writes into the input field. Returns what it did not know.
    /// </summary>
    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = line.Trim().Substring(words.Length > 0 ? words[0].Length : 0).Trim();
        GameObject target = Engine.All<Transform>().Select(t => t.gameObject).FirstOrDefault(o => o.name == rest);
        switch (words.FirstOrDefault())
        {
            case null:
                return null;
            case "click":
                target?.GetComponent<Button>()?.onClick.Invoke();
                return target?.GetComponent<Button>() == null ? "no button " + rest : null;
            case "hover":
            case "leave":
                EventTriggerType type = words[0] == "hover" ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit;
                target?.GetComponent<EventTrigger>()?.triggers.Where(t => t.eventID == type).ToList().ForEach(t => t.callback.Invoke());
                return target?.GetComponent<EventTrigger>() == null ? "no button " + rest : null;
            case "type":
                Text field = Engine.All<Text>().FirstOrDefault(t => t.name == "InputField");
                if (field != null)
                {
                    field.text = line.Trim().Substring(4).Trim();
                }
                return field == null ? "no input field" : null;
        }
        List<KeyCode> keys = new List<KeyCode>();
        List<string> unknown = new List<string>();
        foreach (string word in words.Take(words.Length - 1))
        {
            if (Enum.TryParse(word, out KeyCode key))
            {
                keys.Add(key);
            }
            else
            {
                unknown.Add(word);
            }
        }
        if (!int.TryParse(words.Last(), out int frames))
        {
            unknown.Add(words.Last());
        }
        for (int i = 0; i < frames && !Engine.quit; i++)
        {
            Engine.Frame(keys.ToArray());
        }
        return unknown.Count > 0 ? "unknown: " + string.Join(" ", unknown) : null;
    }

    // What the screen shows; the sounds, triggers, plays and changes are those since the last line.
    public static string Line()
    {
        List<string> parts = new List<string> { "scene " + Engine.sceneIndex };
        CharacterController player = UnityEngine.Object.FindObjectOfType<CharacterController>();
        if (player)
        {
            player.GetComponent<Animator>().floats.TryGetValue("speed", out float speed);
            parts.Add(Format("player {0} facing {1:F0} speed {2:F2}", player.transform.position, player.transform.eulerAngles.y, speed));
        }
        parts.AddRange(Engine.All<Text>().Select(t => $"{t.name} \"{t.text}\"" + (t.color.a < 1 ? Format(" alpha {0:F1}", t.color.a) : "")));
        parts.AddRange(Engine.All<TextMeshProUGUI>().Select(t => $"{t.name} \"{t.text}\""));
        parts.AddRange(Engine.All<Image>().Select(i => Format("{0} fill {1:F2}", i.name, i.fillAmount)));
        parts.AddRange(GUI.labels.Select(label => $"gui \"{label}\""));
        foreach (AudioSource source in Engine.All<AudioSource>())
        {
            parts.AddRange(source.played.Select(p => Format("sound {0} pitch {1:F2}", p.clip?.name, p.pitch)));
            source.played.Clear();
        }
        foreach (Animator animator in Engine.All<Animator>())
        {
            parts.AddRange(animator.triggers.Select(t => $"{animator.name} trigger {t}"));
            animator.triggers.Clear();
            if (enabledAnimators.TryGetValue(animator, out bool was) && !was && animator.enabled)
            {
                parts.Add(animator.name + " enabled");
            }
            enabledAnimators[animator] = animator.enabled;
        }
        foreach (Renderer renderer in Engine.All<Renderer>())
        {
            if (colors.TryGetValue(renderer, out Color was) && !was.Equals(renderer.material.color))
            {
                parts.Add($"{renderer.name} {renderer.material.color}");
            }
            colors[renderer] = renderer.material.color;
        }
        GameManager manager = GameManager.instance;
        if (manager && manager.videoPlayer.plays > 0)
        {
            parts.Add("glitch video played");
            manager.videoPlayer.plays = 0;
        }
        parts.AddRange(new[] { manager?.rawImage, manager?.blackImage }.Where(o => manager && o.activeInHierarchy).Select(o => o.name + " shown"));
        parts.Add("cursor " + Cursor.lockState);
        return string.Join(" | ", parts);
    }

    private static string Format(string format, params object[] args) => string.Format(CultureInfo.InvariantCulture, format, args);
}
