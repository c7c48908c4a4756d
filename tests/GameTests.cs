using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through Scenes.cs and the start's commands, as a player would play it.
public class GameTests
{
    private static void Begin()
    {
        Engine.quit = false;
        Host.Begin();
    }

    private static CharacterController Level()
    {
        Begin();
        Host.Run("click Start");
        Host.Run("1");
        return Object.FindObjectOfType<CharacterController>();
    }

    private static T Find<T>(string name) where T : Component => Engine.All<T>().Find(c => c.name == name);

    [Fact]
    public void HoverLightsAndClicksStartLoadsTheLevelQuitQuits()
    {
        Begin();
        Host.Run("hover Start");
        Assert.Equal(1, Find<Text>("StartText").color.a);
        Assert.Equal("click", Find<AudioSource>("UI").played.Single().clip.name);
        Host.Run("leave Start");
        Assert.Equal(0.3f, Find<Text>("StartText").color.a);
        Host.Run("click Start");
        Assert.Equal(0, Engine.sceneIndex);
        Host.Run("1");
        Assert.Equal(1, Engine.sceneIndex);
        Begin();
        Host.Run("click Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void WalksRunsAndTurnsWithTheCamera()
    {
        CharacterController player = Level();
        Animator animator = player.GetComponent<Animator>();
        Host.Run("W 1");
        Assert.Equal(3, player.objectDistance, 2);
        Assert.Equal(25, animator.lookAtPosition.z - player.transform.position.z, 2);
        Host.Run("W 25");
        Assert.Equal(0.5f, animator.floats["speed"], 2);
        Assert.Equal(2.7f, player.transform.position.z, 2);
        Host.Run("W LeftShift 25");
        Assert.Equal(1, animator.floats["speed"], 2);
        Host.Run("D 30");
        Assert.Equal(90, player.transform.eulerAngles.y, 1);
        Assert.InRange(player.transform.position.x, 2, 4);
        Assert.Equal(999, player.objectDistance);
        Host.Run("20");
        Vector3 stopped = player.transform.position;
        Host.Run("5");
        Assert.Equal(0, Vector3.Distance(stopped, player.transform.position), 3);
        Assert.Equal(0, animator.floats["speed"], 2);
    }

    [Fact]
    public void JumpsFromTheGroundOnlyAndAgainAfterTheClip()
    {
        CharacterController player = Level();
        Host.Run("Space 1");
        Host.Run("10");
        Assert.InRange(player.transform.position.y, 0.5f, 1.1f);
        Host.Run("Space 1");
        Host.Run("35");
        Assert.Equal(0, player.transform.position.y, 2);
        Assert.True(player.isJumping);
        Host.Run("5");
        Host.Run("Space 1");
        Host.Run("10");
        Assert.InRange(player.transform.position.y, 0.5f, 1.1f);
    }
}
