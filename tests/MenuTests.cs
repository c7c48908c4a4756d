using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    // Starts the game as the start does, at the main menu.
    public static void Begin()
    {
        Engine.quit = false;
        Host.Begin();
    }

    public static T Find<T>(string name) where T : Component => Engine.All<T>().Find(c => c.name == name);

    [Fact]
    public void HoverLightsAndClicksStartLoadsTheLevelQuitQuits()
    {
        Begin();
        Host.Run("hover Start");
        Assert.Equal(1, Find<Text>("StartText").color.a);
        Assert.Equal("click", Find<AudioSource>("UI").played.Single().clip.name);
        Host.Run("leave Start");
        Assert.Equal(0.3f, Find<Text>("StartText").color.a);
        Assert.Null(Host.Run("click Start"));
        Assert.Equal(0, Engine.sceneIndex);
        Host.Run("1");
        Assert.Equal(1, Engine.sceneIndex);

        Begin();
        Host.Run("click Quit");
        Assert.True(Engine.quit);
    }
}
