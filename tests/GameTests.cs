/*
 * Plays the game through Host.Run commands and checks the scene after each step, with one xUnit
 * fact per feature. A bare number runs that many frames; key names come with a count, and "hover",
 * "click" and "type" act on the UI. Each test restarts through Begin, and most then enter the
 * level through Level. The cached player and the engine's globals are static and shared, so every
 * test must start with Begin to avoid state left over from the previous one.
 */
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through Scenes.cs and the start's commands, as a player would play it.
public class GameTests
{
    /// <summary>
    /// Set by Level and used by Put, so Put is only valid after Level has run in the same test.
    /// </summary>
    private static CharacterController player;
    private static GameManager Game => GameManager.instance;
    /// <summary>
    /// The tests use the number of times the scene's VideoPlayer has played as the death count.
    /// </summary>
    private static int Deaths => Object.FindObjectOfType<VideoPlayer>().plays;

    private static void Begin()
    {
        // Cleared before restarting so the Quit assertion cannot pass on a flag left by an earlier
        // test.
        Engine.quit = false;
        Host.Begin();
    }

    private static void Level()
    {
        // Clicking Start and running one frame loads scene 1, and only after that does the
        // CharacterController exist to be cached.
        Begin();
        Host.Run("click Start");
        Host.Run("1");
        player = Object.FindObjectOfType<CharacterController>();
    }

    // Sets the player down at x, z and runs two frames.
    private static void Put(float x, float z)
    {
        player.transform.position = new Vector3(x, 0, z);
        Host.Run("2");
    }

    /// <summary>
    /// Engine.All returns a List, so this yields the first component with that name, or null when
    /// none matches.
    /// </summary>
    private static T Find<T>(string name) where T : Component => Engine.All<T>().Find(c => c.name == name);

    [Fact]
    public void HoverLightsAndClicksStartLoadsTheLevelQuitQuits()
    {
        Begin();
        Host.Run("hover Start");
        // Hovering raises the label's alpha to 1 and plays exactly one click sound; leaving drops
        // the alpha back to 0.3.
        Assert.Equal(1, Find<Text>("StartText").color.a);
        Assert.Equal("click", Find<AudioSource>("UI").played.Single().clip.name);
        Host.Run("leave Start");
        Assert.Equal(0.3f, Find<Text>("StartText").color.a);
        Host.Run("click Start");
        Host.Run("1");
        Assert.Equal(1, Engine.sceneIndex);
        // Restarts on the menu so that Quit is clicked from a fresh start rather than from the
        // level.
        Begin();
        Host.Run("click Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void WalksRunsAndTurnsWithTheCamera()
    {
        Level();
        Animator animator = player.GetComponent<Animator>();
        Host.Run("W 1");
        Assert.Equal("5", GUI.labels[0]);
        Assert.Equal(3, player.objectDistance, 2);
        Assert.Equal(25, animator.lookAtPosition.z - player.transform.position.z, 2);
        Host.Run("W 30");
        // Walking settles the animator's speed at 0.5; holding LeftShift as well raises it to 1.
        Assert.Equal(0.5f, animator.floats["speed"], 2);
        Assert.Equal(2.7f, player.transform.position.z, 2);
        Host.Run("W LeftShift 25");
        Assert.Equal(1, animator.floats["speed"], 2);
        Host.Run("D 30");
        Assert.Equal(90, player.transform.eulerAngles.y, 1);
        Assert.Equal(999, player.objectDistance);
        Host.Run("20");
        // After 20 idle frames the player must already have stopped, so the next 5 frames move it
        // by less than the tolerance.
        Vector3 stopped = player.transform.position;
        Host.Run("5");
        Assert.Equal(0, Vector3.Distance(stopped, player.transform.position), 3);
        Assert.Equal(0, animator.floats["speed"], 2);
    }

    [Fact]
    public void JumpsFromTheGroundOnlyAndAgainAfterTheClip()
    {
        Level();
        Host.Run("Space 1");
        Host.Run("10");
        Assert.InRange(player.transform.position.y, 0.5f, 1.1f);
        // Space is pressed again while the player is still in the air and must be ignored, so the
        // player is back on the ground after 35 frames.
        Host.Run("Space 1");
        Host.Run("35");
        Assert.Equal(0, player.transform.position.y, 2);
        // These 5 extra frames let the jump clip finish, after which a new jump is accepted.
        Host.Run("5");
        Host.Run("Space 1");
        Host.Run("10");
        Assert.InRange(player.transform.position.y, 0.5f, 1.1f);
    }

    [Fact]
    public void DiesInTheGapAndComesBackAtTheCheckpointFacingItsWay()
    {
        Level();
        // Passing z 18 records the checkpoint; the later respawn at z 18 depends on this step.
        Put(0, 18);
        Put(0, 25);
        while (Deaths == 0)
        {
            Host.Run("1");
        }
        Assert.True(Game.rawImage.activeSelf);
        // While dead, the player is pinned at z 25 despite 49 frames of W, and no second death is
        // counted.
        player.transform.position = new Vector3(0, -2.9f, 25);
        Host.Run("W 49");
        Assert.Equal(25, player.transform.position.z, 2);
        Assert.Equal(1, Deaths);
        Host.Run("1");
        Assert.Equal(0, Vector3.Distance(new Vector3(0, 0, 18), player.transform.position), 2);
        // One more frame respawns the player at the checkpoint, turned to the checkpoint's yaw of
        // 90 degrees.
        Assert.Equal(90, player.transform.eulerAngles.y, 2);
        Host.Run("W 49");
        Assert.Equal(18, player.transform.position.z, 2);
        Host.Run("W 5");
        Assert.True(player.transform.position.x > 0.1f);
    }

    [Fact]
    public void HoldingEOpensThePanelAndTheRightPasswordOpensTheGate()
    {
        Level();
        Put(0, 32);
        Host.Run("E 40");
        Assert.Equal(new[] { "Ping", "Empty" }, Find<Animator>("Prompt").triggers);
        Host.Run("E 15");
        Assert.True(Game.passwordPanel.activeSelf && player.stopInput && !Game.cinemachineBrain.enabled && Cursor.lockState == CursorLockMode.None);
        // The digits shown on the Digit texts are joined with a leading 0 in front, which leaves
        // their numeric value unchanged, so the entry is expected to be compared as a number.
        Host.Run("type 0" + string.Concat(Engine.All<TextMeshProUGUI>().Where(t => t.name.StartsWith("Digit")).Select(t => t.text)));
        Host.Run("click Hack");
        Assert.Equal("Leaking...", Game.statusText.text);
        Assert.Equal(new Color(1, 88 / 255f, 0), Game.statusText.color);
        // Once the leak starts, the Hack button is gone, and Host reports that it cannot click it.
        Assert.Equal("no button Hack", Host.Run("click Hack"));
        Host.Run("700");
        Assert.InRange(Find<Image>("Leak").fillAmount, 0.5f, 0.99f);
        Host.Run("55");
        Assert.Equal("The system has been hacked.", Game.statusText.text);
        Host.Run("50");
        // Closing the panel restores input and cursor lock and hides the hold prompt, so the gate
        // cannot be hacked twice.
        Assert.False(Game.passwordPanel.activeSelf || player.stopInput || Game.passwordHoldButton.gameObject.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.True(Object.FindObjectOfType<Gate>().animators.All(door => door.enabled));
        Assert.Equal("gate open", Find<AudioSource>("Gate").played.Single().clip.name);
    }

    [Fact]
    public void TryHackAsksForANumberAndRefusesAWrongOne()
    {
        Level();
        Game.OpenPasswordScreen();
        Host.Run("type abc");
        Host.Run("click Hack");
        Assert.Equal("Remember ! It's just a number", Game.statusText.text);
        // Putting 2 in front of the real password changes its value and so gives a numeric but
        // wrong entry.
        Host.Run("type 2" + Game.password);
        Host.Run("click Hack");
        Assert.Equal("Incorrect password", Game.statusText.text);
        Assert.Equal(Color.red, Game.statusText.color);
        Assert.True(Game.othersPasswordPanelObjectsHolder.activeSelf);
    }

    [Fact]
    public void ThePromptDrainsWhenLetGoAndFiresOnceWhenFull()
    {
        Level();
        int fired = 0;
        Game.passwordHoldButton.onCompleteEvent.AddListener(() => fired++);
        Put(0, 32);
        Host.Run("E 30");
        // Ten frames without E let the fill drain to 0.4, below where 30 held frames left it.
        Host.Run("10");
        Assert.Equal(0.4f, Game.passwordHoldButton.fillableImage.fillAmount, 2);
        Host.Run("E 80");
        Assert.Equal(1, fired);
        Host.Run("click Close");
        // After Close, two frames of E are expected to fire again, so the fill stays near full
        // instead of resetting.
        Host.Run("E 2");
        Assert.Equal(2, fired);
    }

    [Fact]
    public void TheRightTileTurnsGreenAndAWrongOneFallsAndKills()
    {
        Level();
        Ram[] right = Engine.All<Ram>().Where(ram => ram.isTrue).ToArray();
        // The wrong tile is taken from the same row as the second right tile, so stepping from
        // right[0] onto it is a legal move.
        Ram wrong = Engine.All<Ram>().First(ram => !ram.isTrue && ram.transform.parent == right[1].transform.parent);
        Put(0, 46);
        Put(right[0].transform.position.x, right[0].transform.position.z);
        Assert.Equal(Color.green, right[0].GetComponent<Renderer>().material.color);
        Put(wrong.transform.position.x, wrong.transform.position.z);
        Assert.True(player.isDied && wrong.GetComponent<Rigidbody>() != null);
        Host.Run("20");
        // The tile falls first, and the death video only starts about ten frames later.
        Assert.True(wrong.transform.position.y < -0.5f && Deaths == 0);
        Host.Run("10");
        Assert.Equal(1, Deaths);
        Host.Run("50");
        Assert.Equal(0, Vector3.Distance(new Vector3(0, 0, 46), player.transform.position), 2);
        Host.Run("20");
        // Unity's bool conversion is false for a destroyed object, so this checks that the fallen
        // tile has been removed.
        Assert.False(wrong);
    }

    [Fact]
    public void SetRandomMarksOneTilePerRowNextToThePreviousRowsTile()
    {
        Level();
        RamHolder bridge = Object.FindObjectOfType<RamHolder>();
        for (int draw = 0; draw < 200; draw++)
        {
            Engine.All<Ram>().ForEach(ram => ram.isTrue = false);
            bridge.SetRandom();
            // For each row, finds the column, between 0 and 2, of its single right tile; Single
            // throws if a row has zero or several.
            int[] right = bridge.ramList.Select(row => Enumerable.Range(0, 3).Single(i => row.GetChild(i).GetComponent<Ram>().isTrue)).ToArray();
            // Pairs each row's column with the previous row's; for example, [0,1,1] gives the
            // differences 1 and 0, both allowed, while a jump from 0 to 2 fails.
            Assert.All(right.Skip(1).Zip(right), pair => Assert.InRange(pair.First - pair.Second, -1, 1));
        }
    }

    [Fact]
    public void TheCrusherBlacksOutFallsAndKills()
    {
        Level();
        Put(0, 46);
        // Stepping at x 2.5, z 51 starts the crusher: the screen goes black and the deffender clip
        // plays once.
        Put(2.5f, 51);
        Assert.True(Game.blackImage.activeSelf);
        Assert.Equal("deffender", Find<AudioSource>("AudioManager").played.Single().clip.name);
        Host.Run("15");
        Assert.Equal(-1, Object.FindObjectOfType<Deffender>().transform.position.y, 2);
        Assert.Equal(1, Deaths);
        Host.Run("50");
        Assert.False(Game.blackImage.activeSelf);
        Assert.Equal(46, player.transform.position.z, 2);
    }

    [Fact]
    public void ThePlatformCarriesThePlayerAndSwitchesTheCameraTiming()
    {
        Level();
        Put(0, 36);
        Host.Run("W 30");
        // While the player stands on it, the player is parented to Platform and the brain updates
        // in LateUpdate.
        Assert.Equal("Platform", player.transform.parent.name);
        Assert.Equal(CinemachineBrain.UpdateMethod.LateUpdate, Game.cinemachineBrain.m_UpdateMethod);
        Host.Run("W 60");
        Assert.Null(player.transform.parent);
        Assert.Equal(CinemachineBrain.BrainUpdateMethod.FixedUpdate, Game.cinemachineBrain.m_BlendUpdateMethod);
    }

    [Fact]
    public void TheFinishLeadsThroughTheScreenToTheTypedEndingAndBack()
    {
        Level();
        // Entering, leaving and re-entering the finish area marks the trigger as used, but the
        // scene only changes after the long wait.
        Put(0, 80);
        Put(0, 75);
        Put(0, 80);
        Host.Run("740");
        Assert.True(Engine.sceneIndex == 1 && Object.FindObjectOfType<FinishTrigger>().isUsed);
        Host.Run("10");
        Assert.Equal(2, Engine.sceneIndex);
        Host.Run("500");
        Host.Run("2");
        Assert.Equal(3, Engine.sceneIndex);
        Finish finish = Object.FindObjectOfType<Finish>();
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Host.Run("280");
        // The Menu button stays hidden while the text is typed out and appears once the full yazi
        // string is shown.
        Assert.False(finish.button.activeSelf);
        Host.Run("10");
        Assert.Equal(finish.yazi, finish.GetComponent<Text>().text);
        // Each typed character plays one sound at a pitch between 0.8 and 1.2.
        Assert.Equal(finish.yazi.Length, finish.GetComponent<AudioSource>().played.Count(p => p.pitch >= 0.8f && p.pitch <= 1.2f));
        Assert.True(finish.button.activeSelf);
        Host.Run("click Menu");
        Host.Run("1");
        Assert.Equal(0, Engine.sceneIndex);
    }
}
