/*
 * Builds each scene's objects in code, and the array index of each builder is its build index.
 * During a build Engine.building is set, so no script gets Awake or OnEnable until the whole scene
 * exists. Make and Box place every object, with Box adding the collider. Inspector-style fields
 * are assigned directly, and button and event listeners are wired to methods of the scene's own
 * scripts. Level lays out the course along +z: the ground strips, the gaps they leave, the
 * checkpoints, the gate with its password panel, the crusher, the tile bridge and the finish.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

// Builds the game's scenes in build order, as their scene files would: the objects, their
// components, the fields the inspector sets and the listeners of buttons and events.
public static class Scenes
{
    /// <summary>
    /// GroundChecker's mask below is 1 &lt;&lt; 6, which is 64, so only boxes on this layer count
    /// as ground.
    /// </summary>
    public const int GroundLayer = 6;
    /// <summary>
    /// LoadScene(n) runs BuildList[n], so Menu is 0, Level 1, HackedScreen 2 and Ending 3;
    /// reordering the array changes what every LoadScene index opens.
    /// </summary>
    public static readonly Action[] BuildList = { Menu, Level, HackedScreen, Ending };

    public static void Menu()
    {
        UI ui = Make("UI").AddComponent<UI>();
        // The click clip is on the UI object's own AudioSource, so its plays show up in Host.Line
        // as "sound click".
        ui.audioSource = ui.gameObject.AddComponent<AudioSource>();
        ui.audioSource.clip = new AudioClip { name = "click" };
        MenuButton(ui, "Start", ui.StartGame);
        MenuButton(ui, "Quit", ui.Quit);
    }

    /// <summary>
    /// Builds a named button with a child text named NAME + "Text". The button's Button click runs
    /// the given action, and its pointer enter and exit go to the UIDisplay.
    /// </summary>
    private static void MenuButton(UI ui, string name, UnityAction click)
    {
        GameObject button = Make(name);
        UIDisplay display = button.AddComponent<UIDisplay>();
        display.UI = ui;
        Text text = Make(name + "Text", button.transform).AddComponent<Text>();
        text.text = name;
        // The label starts at alpha 0.3, so Host.Line prints it with " alpha 0.3" while it stays
        // faint.
        text.color = new Color(1, 1, 1, 0.3f);
        button.AddComponent<Button>().onClick.AddListener(click);
        EventTrigger pointer = button.AddComponent<EventTrigger>();
        pointer.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter });
        pointer.triggers.Add(new EventTrigger.Entry { eventID = EventTriggerType.PointerExit });
        // Index 0 is the PointerEnter entry and index 1 the PointerExit entry, in the order they
        // were added; Host's hover and leave commands pick entries by eventID.
        pointer.triggers[0].callback.AddListener(display.OnEnter);
        pointer.triggers[1].callback.AddListener(display.OnExit);
    }

    // The level runs along +z, over a death plane (README).
    public static void Level()
    {
        Make("Main Camera", null, new Vector3(0, 2, -6)).AddComponent<Camera>().gameObject.AddComponent<CinemachineBrain>();
        // Each pair is a centre z and a length, giving ground from z -5 to 24, 26.5 to 38, 42 to
        // 56 and 68 to 90, with its top at y 0. The 38–42 gap is filled by the platform and the
        // 56–68 gap by the bridge.
        foreach (var (z, length) in new[] { (9.5f, 29f), (32.25f, 11.5f), (49f, 14f), (79f, 22f) })
        {
            Box("Ground", new Vector3(0, -0.5f, z), new Vector3(12, 1, length)).gameObject.layer = GroundLayer;
        }
        // Spans z 3 to 3.5 and y 0 to 2; it stays on layer 0, so it blocks movement but the ground
        // check ignores it.
        Box("Block", new Vector3(0, 1, 3.25f), new Vector3(1, 2, 0.5f));
        // Spans x -30 to 30, y -5 to -3 and z -20 to 100, below every ground strip, so a fall
        // anywhere along the course enters it.
        BoxCollider death = Box("Death", new Vector3(0, -4, 40), new Vector3(60, 2, 120), true);
        death.gameObject.AddComponent<DeathTrigger>();
        Make("DeathMesh", death.transform).AddComponent<MeshRenderer>();

        // One settings instance is shared by the CharacterController and the GroundChecker.
        PlayerSettings settings = new PlayerSettings { rigidbodyMoveSpeed = 5, groundCheckerSphereRadius = 0.2f };
        GameObject player = Make("Player");
        player.AddComponent<Rigidbody>().mass = 18;
        BoxCollider body = player.AddComponent<BoxCollider>();
        // With centre 0.9 and height 1.8, the collider's bottom sits exactly at the player's
        // position y, and its top 1.8 above it.
        body.center = new Vector3(0, 0.9f, 0);
        body.size = new Vector3(0.6f, 1.8f, 0.6f);
        player.AddComponent<Animator>().clips["Jump"] = (1f, "JumpFinished");
        player.AddComponent<CharacterController>().playerSettings = settings;
        player.AddComponent<IKLook>();
        GroundChecker groundChecker = player.AddComponent<GroundChecker>();
        groundChecker.playerSettings = settings;
        groundChecker.whatIsGroundLayer = 1 << GroundLayer;
        // Make puts the marker at the player's position, which is also the collider's bottom.
        groundChecker.groundCheckObject = Make("GroundCheck", player.transform).transform;

        GameManager manager = Make("GameManager").AddComponent<GameManager>();
        Make("CheckpointManager").AddComponent<CheckpointManager>();
        Make("Glitch Video").AddComponent<VideoPlayer>();
        manager.rawImage = Make("Glitch");
        manager.rawImage.SetActive(false);
        manager.blackImage = Make("Black");
        manager.blackImage.SetActive(false);
        manager.passwordsObjectList = new List<Password>();
        // The password objects sit at x -3, y 1 and z 6, 10, 14. Each one's Digit text is its
        // child, found through index i - 1.
        for (int i = 1; i <= 3; i++)
        {
            manager.passwordsObjectList.Add(Make("Password" + i, null, new Vector3(-3, 1, 2 + 4 * i)).AddComponent<Password>());
            Make("Digit" + i, manager.passwordsObjectList[i - 1].transform).AddComponent<TextMeshProUGUI>();
        }
        // Checkpoints at z 18 facing 90 degrees and at z 46 facing 0 degrees.
        Checkpoint(18, 90);
        Checkpoint(46, 0);

        // The gate's door animators start disabled, so Host.Line prints "DoorLeft enabled" and
        // "DoorRight enabled" on the frame they are switched on.
        Gate gate = Make("Gate", null, new Vector3(4, 0, 32)).AddComponent<Gate>();
        gate.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "gate open" };
        gate.animators = new List<Animator> { Make("DoorLeft", gate.transform).AddComponent<Animator>(), Make("DoorRight", gate.transform).AddComponent<Animator>() };
        gate.animators.ForEach(door => door.enabled = false);
        // The world position (1.5, 1, 32) is given explicitly, so the prompt is not placed at the
        // gate's (4, 0, 32).
        PressButton prompt = Make("Prompt", gate.transform, new Vector3(1.5f, 1, 32)).AddComponent<PressButton>();
        prompt.gameObject.AddComponent<Animator>();
        prompt.fillableImage = Make("Fill", prompt.transform).AddComponent<Image>();
        prompt.circle = Make("Circle", prompt.transform).AddComponent<Image>();
        // Image's fill starts at 1 in this project's Image, so both are set to empty here.
        prompt.fillableImage.fillAmount = prompt.circle.fillAmount = 0;
        prompt.pressButtonText = Make("Key", prompt.transform).AddComponent<TextMeshProUGUI>();
        prompt.useDistanceSystem = true;
        prompt.distance = 3;
        prompt.onCompleteEvent = new UnityEvent();
        // Completing the hold on the prompt opens the password screen.
        prompt.onCompleteEvent.AddListener(manager.OpenPasswordScreen);
        manager.passwordHoldButton = prompt;

        // The panel, the input text, the Hack and Close buttons and the leak display are all
        // children of PasswordPanel. Host's "type", "click Hack" and "click Close" therefore only
        // find them while the panel is active.
        Transform panel = (manager.passwordPanel = Make("PasswordPanel")).transform;
        manager.passwordText = Make("InputField", panel).AddComponent<Text>();
        manager.statusText = Make("Status", panel).AddComponent<Text>();
        manager.othersPasswordPanelObjectsHolder = Make("Buttons", panel);
        Make("Hack", manager.othersPasswordPanelObjectsHolder.transform).AddComponent<Button>().onClick.AddListener(manager.TryHack);
        Make("Close", manager.othersPasswordPanelObjectsHolder.transform).AddComponent<Button>().onClick.AddListener(manager.ClosePasswordScreen);
        manager.leak = Make("Leak", panel);
        manager.leak.AddComponent<Image>().fillAmount = 0;
        manager.leak.AddComponent<LeakDisplay>();
        manager.leak.SetActive(false);
        manager.passwordPanel.SetActive(false);

        // Spans z 38 to 42 and exactly fills the gap between the second and third ground strips;
        // it is on the ground layer so the player can stand on it.
        Box("Platform", new Vector3(0, -0.5f, 40), new Vector3(12, 1, 4)).gameObject.AddComponent<Attach>().gameObject.layer = GroundLayer;
        Deffender crusher = Box("Crusher", new Vector3(2.5f, 1.5f, 51), new Vector3(3, 3, 2), true).gameObject.AddComponent<Deffender>();
        crusher.completeAction = new UnityEvent();
        // downPos is non-public, so reflection sets it the way the inspector would, to 2.5 below
        // the crusher's y of 1.5. A rename of that field makes GetField return null and this line
        // throw.
        typeof(Deffender).GetField("downPos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(crusher, new Vector3(2.5f, -1, 51));
        GameObject audio = Make("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>().deffender = new AudioClip { name = "deffender" };

        // Four rows of three tiles, row r centred at z 54.5 + 3r: 57.5, 60.5, 63.5 and 66.5. Each
        // tile is 2.9 long, so the rows leave 0.1 gaps and span z 56.05 to 67.95, and the tiles
        // sit at x -1.3, 0 and 1.3 with their tops at y 0.
        RamHolder bridge = Make("Bridge").AddComponent<RamHolder>();
        bridge.ramList = new List<Transform>();
        for (int row = 1; row <= 4; row++)
        {
            Transform rowObject = Make("Row" + row, bridge.transform, new Vector3(0, 0, 54.5f + 3 * row)).transform;
            for (int tile = 0; tile < 3; tile++)
            {
                // Names run from Tile10 to Tile42, that is the row number then the tile index.
                BoxCollider ram = Box($"Tile{row}{tile}", new Vector3(1.3f * tile - 1.3f, -0.25f, 54.5f + 3 * row), new Vector3(1.2f, 0.5f, 2.9f));
                ram.transform.parent = rowObject;
                ram.gameObject.layer = GroundLayer;
                // Every tile starts grey; Host.Line prints a tile's name and colour whenever that
                // colour changes.
                ram.gameObject.AddComponent<MeshRenderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
                ram.gameObject.AddComponent<Ram>();
            }
        }
        // Runs during the build, so RamHolder's Reset is called before its Awake, with all the
        // rows and tiles already in ramList.
        Engine.Send(bridge, "Reset");

        // A trigger across the whole width, spanning z 79.5 to 80.5 near the end of the last
        // strip.
        BoxCollider finish = Box("Finish", new Vector3(0, 1.5f, 80), new Vector3(12, 3, 1), true);
        finish.gameObject.AddComponent<FinishTrigger>();
        Make("FinishMesh", finish.transform).AddComponent<MeshRenderer>();
    }

    public static void HackedScreen()
    {
        Make("Computer").AddComponent<WindowsMenu>();
    }

    public static void Ending()
    {
        GameObject button = Make("Menu");
        // The MainMenu script sits on the button itself, and its ReturnMainMenu is the click
        // listener.
        button.AddComponent<Button>().onClick.AddListener(button.AddComponent<MainMenu>().ReturnMainMenu);
        Make("MenuText", button.transform).AddComponent<Text>().text = "Main Menu";
        GameObject ending = Make("Ending");
        ending.AddComponent<Text>();
        ending.AddComponent<AudioSource>();
        Finish finish = ending.AddComponent<Finish>();
        finish.TypeSound = new AudioClip { name = "type" };
        finish.yazi = "The system is yours. Thanks for playing.";
        finish.delay = 0.1f;
        finish.button = button;
    }

    // A trigger turned about y, its spawn marker as its first child.
    private static void Checkpoint(float z, float facing)
    {
        // The spawn is made at world (0, 0, z), one unit below the trigger, which is local (0, -1,
        // 0). Turning the parent about y leaves that offset where it is, so the spawn stays at (0,
        // 0, z) and now faces the given angle, for example 90 at z 18.
        BoxCollider trigger = Box("Checkpoint", new Vector3(0, 1, z), new Vector3(12, 2, 1), true);
        trigger.gameObject.AddComponent<MeshFilter>();
        trigger.gameObject.AddComponent<MeshRenderer>();
        trigger.gameObject.AddComponent<Checkpoint>().checkPointPosition = Make("Spawn", trigger.transform, new Vector3(0, 0, z)).transform;
        trigger.transform.eulerAngles = new Vector3(0, facing, 0);
    }

    private static BoxCollider Box(string name, Vector3 center, Vector3 size, bool trigger = false)
    {
        // The collider's centre stays zero, so the object's position is the box's centre.
        BoxCollider box = Make(name, null, center).AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    // A new object under parent, at its parent unless a world position is given.
    private static GameObject Make(string name, Transform parent = null, Vector3? position = null)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent;
        // A given position is world space and is converted by the parent setter's frame. Without
        // one, the object sits on its parent, or at the origin when there is no parent.
        made.transform.position = position ?? parent?.position ?? Vector3.zero;
        return made;
    }
}
