using System;
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Builds the game's scenes in build order, as their scene files would: the objects, their
/// components, the fields the inspector sets and the listeners of buttons and events.
/// </summary>
public static class Scenes
{
    public const int GroundLayer = 6;
    public static readonly Action[] BuildList = { Menu, Level, HackedScreen, Ending };

    public static void Menu()
    {
        UI ui = new GameObject("UI").AddComponent<UI>();
        ui.audioSource = ui.gameObject.AddComponent<AudioSource>();
        ui.audioSource.clip = new AudioClip { name = "click" };
        MenuButton(ui, "Start", ui.StartGame);
        MenuButton(ui, "Quit", ui.Quit);
    }

    private static void MenuButton(UI ui, string name, UnityAction click)
    {
        GameObject button = new GameObject(name);
        UIDisplay display = button.AddComponent<UIDisplay>();
        display.UI = ui;
        Text text = Make(name + "Text", Vector3.zero, button.transform).AddComponent<Text>();
        text.text = name;
        text.color = new Color(1, 1, 1, 0.3f);
        button.AddComponent<Button>().onClick.AddListener(click);
        EventTrigger pointer = button.AddComponent<EventTrigger>();
        pointer.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter });
        pointer.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerExit });
        pointer.triggers[0].callback.AddListener(display.OnEnter);
        pointer.triggers[1].callback.AddListener(display.OnExit);
    }

    /// <summary>
    /// The level along +z: ground with a gap, the bridge's gap and a death plane under them, a
    /// block ahead of the start, the password digits, two checkpoints, the gate with its prompt,
    /// the riding platform, the crusher beside the path, the tile bridge and the finish line.
    /// </summary>
    public static void Level()
    {
        Make("Main Camera", new Vector3(0, 2, -6)).AddComponent<Camera>().gameObject.AddComponent<CinemachineBrain>();
        Box("Ground", new Vector3(0, -0.5f, 9.5f), new Vector3(12, 1, 29)).gameObject.layer = GroundLayer;
        Box("Ground", new Vector3(0, -0.5f, 32.25f), new Vector3(12, 1, 11.5f)).gameObject.layer = GroundLayer;
        Box("Ground", new Vector3(0, -0.5f, 49), new Vector3(12, 1, 14)).gameObject.layer = GroundLayer;
        Box("Ground", new Vector3(0, -0.5f, 79), new Vector3(12, 1, 22)).gameObject.layer = GroundLayer;
        Box("Block", new Vector3(0, 1, 3.25f), new Vector3(1, 2, 0.5f));
        BoxCollider death = Box("Death", new Vector3(0, -4, 40), new Vector3(60, 2, 120), true);
        death.gameObject.AddComponent<DeathTrigger>();
        Make("DeathMesh", Vector3.zero, death.transform).AddComponent<MeshRenderer>();

        PlayerSettings settings = new PlayerSettings { rigidbodyMoveSpeed = 5, groundCheckerSphereRadius = 0.2f };
        GameObject player = Make("Player", Vector3.zero);
        player.AddComponent<Rigidbody>().mass = 18;
        BoxCollider body = player.AddComponent<BoxCollider>();
        body.center = new Vector3(0, 0.9f, 0);
        body.size = new Vector3(0.6f, 1.8f, 0.6f);
        player.AddComponent<Animator>().clips["Jump"] = (1f, "JumpFinished");
        player.AddComponent<CharacterController>().playerSettings = settings;
        player.AddComponent<IKLook>();
        GroundChecker groundChecker = player.AddComponent<GroundChecker>();
        groundChecker.playerSettings = settings;
        groundChecker.whatIsGroundLayer = 1 << GroundLayer;
        groundChecker.groundCheckObject = Make("GroundCheck", Vector3.zero, player.transform).transform;

        GameManager manager = Make("GameManager", Vector3.zero).AddComponent<GameManager>();
        Make("CheckpointManager", Vector3.zero).AddComponent<CheckpointManager>();
        Make("Glitch Video", Vector3.zero).AddComponent<VideoPlayer>();
        manager.rawImage = Make("Glitch", Vector3.zero);
        manager.rawImage.SetActive(false);
        manager.blackImage = Make("Black", Vector3.zero);
        manager.blackImage.SetActive(false);
        manager.passwordsObjectList = new List<Password>();
        for (int i = 1; i <= 3; i++)
        {
            Password password = Make("Password" + i, new Vector3(-3, 1, 2 + 4 * i)).AddComponent<Password>();
            Make("Digit" + i, Vector3.zero, password.transform).AddComponent<TextMeshProUGUI>();
            manager.passwordsObjectList.Add(password);
        }

        Checkpoint(18, 90);
        Checkpoint(46, 0);
        Gate gate = Make("Gate", new Vector3(4, 0, 32)).AddComponent<Gate>();
        gate.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "gate open" };
        gate.animators = new List<Animator>();
        foreach (string door in new[] { "DoorLeft", "DoorRight" })
        {
            gate.animators.Add(Make(door, Vector3.zero, gate.transform).AddComponent<Animator>());
            gate.animators[gate.animators.Count - 1].enabled = false;
        }
        PressButton prompt = Make("Prompt", new Vector3(1.5f, 1, 32), gate.transform).AddComponent<PressButton>();
        prompt.gameObject.AddComponent<Animator>();
        prompt.fillableImage = Make("Fill", Vector3.zero, prompt.transform).AddComponent<Image>();
        prompt.circle = Make("Circle", Vector3.zero, prompt.transform).AddComponent<Image>();
        prompt.fillableImage.fillAmount = prompt.circle.fillAmount = 0;
        prompt.pressButtonText = Make("Key", Vector3.zero, prompt.transform).AddComponent<TextMeshProUGUI>();
        prompt.useDistanceSystem = true;
        prompt.distance = 3;
        prompt.onCompleteEvent = new UnityEvent();
        prompt.onCompleteEvent.AddListener(manager.OpenPasswordScreen);
        manager.passwordHoldButton = prompt;

        manager.passwordPanel = Make("PasswordPanel", Vector3.zero);
        manager.passwordText = Make("InputField", Vector3.zero, manager.passwordPanel.transform).AddComponent<Text>();
        manager.statusText = Make("Status", Vector3.zero, manager.passwordPanel.transform).AddComponent<Text>();
        manager.othersPasswordPanelObjectsHolder = Make("Buttons", Vector3.zero, manager.passwordPanel.transform);
        Make("Hack", Vector3.zero, manager.othersPasswordPanelObjectsHolder.transform).AddComponent<Button>().onClick.AddListener(manager.TryHack);
        Make("Close", Vector3.zero, manager.othersPasswordPanelObjectsHolder.transform).AddComponent<Button>().onClick.AddListener(manager.ClosePasswordScreen);
        manager.leak = Make("Leak", Vector3.zero, manager.passwordPanel.transform);
        manager.leak.AddComponent<Image>().fillAmount = 0;
        manager.leak.AddComponent<LeakDisplay>();
        manager.leak.SetActive(false);
        manager.passwordPanel.SetActive(false);

        Box("Platform", new Vector3(0, -0.5f, 40), new Vector3(12, 1, 4)).gameObject.AddComponent<Attach>().gameObject.layer = GroundLayer;
        Deffender crusher = Box("Crusher", new Vector3(2.5f, 1.5f, 51), new Vector3(3, 3, 2), true).gameObject.AddComponent<Deffender>();
        crusher.completeAction = new UnityEvent();
        typeof(Deffender).GetField("downPos", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(crusher, new Vector3(2.5f, -1, 51));
        GameObject audio = Make("AudioManager", Vector3.zero);
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>().deffender = new AudioClip { name = "deffender" };

        RamHolder bridge = Make("Bridge", Vector3.zero).AddComponent<RamHolder>();
        bridge.ramList = new List<Transform>();
        for (int row = 1; row <= 4; row++)
        {
            Transform rowTransform = Make("Row" + row, new Vector3(0, 0, 54.5f + 3 * row), bridge.transform).transform;
            for (int tile = 0; tile < 3; tile++)
            {
                BoxCollider ram = Box($"Tile{row}{tile}", new Vector3(1.3f * tile - 1.3f, -0.25f, 54.5f + 3 * row), new Vector3(1.2f, 0.5f, 2.9f));
                ram.transform.parent = rowTransform;
                ram.gameObject.layer = GroundLayer;
                ram.gameObject.AddComponent<MeshRenderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
                ram.gameObject.AddComponent<Ram>();
            }
            bridge.ramList.Add(rowTransform);
        }

        BoxCollider finish = Box("Finish", new Vector3(0, 1.5f, 80), new Vector3(12, 3, 1), true);
        finish.gameObject.AddComponent<FinishTrigger>();
        Make("FinishMesh", Vector3.zero, finish.transform).AddComponent<MeshRenderer>();
    }

    public static void HackedScreen()
    {
        Make("Computer", Vector3.zero).AddComponent<WindowsMenu>();
    }

    public static void Ending()
    {
        GameObject button = Make("Menu", Vector3.zero);
        button.AddComponent<Button>().onClick.AddListener(button.AddComponent<MainMenu>().ReturnMainMenu);
        Make("MenuText", Vector3.zero, button.transform).AddComponent<Text>().text = "Main Menu";
        GameObject ending = Make("Ending", Vector3.zero);
        ending.AddComponent<Text>();
        ending.AddComponent<AudioSource>();
        Finish finish = ending.AddComponent<Finish>();
        finish.TypeSound = new AudioClip { name = "type" };
        finish.yazi = "The system is yours. Thanks for playing.";
        finish.delay = 0.1f;
        finish.button = button;
    }

    private static void Checkpoint(float z, float facing)
    {
        BoxCollider trigger = Box("Checkpoint", new Vector3(0, 1, z), new Vector3(12, 2, 1), true);
        trigger.gameObject.AddComponent<MeshFilter>();
        trigger.gameObject.AddComponent<MeshRenderer>();
        trigger.gameObject.AddComponent<Checkpoint>().checkPointPosition = Make("Spawn", new Vector3(0, 0, z), trigger.transform).transform;
        trigger.transform.eulerAngles = new Vector3(0, facing, 0);
    }

    private static BoxCollider Box(string name, Vector3 center, Vector3 size, bool trigger = false)
    {
        BoxCollider box = Make(name, center).AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    // A new object at a world position, under parent if one is given.
    private static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.position = position;
        return made;
    }
}
