/*
 * Boots a fresh game through the preloader scene, then checks that the menu scene is loaded, the
 * preloader scene is unloaded and its object is inactive, and the PRESS ANY KEY prompt shows.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootsToTheMenuAndSwitchesThePreloaderOff()
    {
        using var game = new Game().Boot();
        Assert.True(SceneManager.GetSceneByName("Menu").isLoaded);
        Assert.False(SceneManager.GetSceneByName("PreMenuScene").isLoaded);
        Assert.False(PreLoadScene.instance.gameObject.activeSelf);
        Assert.True(PreLoadScene.instance.IsSceneLoaded);
        Assert.Contains("PRESS ANY KEY", game.Screen);
    }
}
