/*
 * Runs the game's startup through the Harness and checks the splash progress written to the
 * output, the objects that survive scene loads, the default save data and the launch counter.
 * Splash progress is read back by matching setSplashProgress(N) calls between two log markers in
 * the captured output.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Renrebex.Game;
using TinyRoar.Framework;
using UnityEngine;
using Xunit;
using static Harness;

public class StartupTests
{
    /// <summary>
    /// Gives every setSplashProgress number, in order, from the first `from` up to the first `to`
    /// after it; both markers must appear or IndexOf or Substring throws.
    /// </summary>
    static int[] Progress(string output, string from, string to)
    {
        int start = output.IndexOf(from), end = output.IndexOf(to, start);
        return Regex.Matches(output.Substring(start, end - start), @"setSplashProgress\((\d+)\)").Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void TheSplashFillsOverLoadingTimeThenMainAndGameLoadOnce()
    {
        using var h = new Harness(RuntimePlatform.Android, false);
        Engine.Reset();
        // Starting from a reset engine, the manager must appear between 0.68 and 0.73 seconds, so
        // loading is timed rather than immediate.
        Engine.Start("Startup");
        Engine.RunSeconds(0.68f);
        Assert.True(GameManager.instance == null);
        Engine.RunSeconds(0.05f);
        Assert.True(GameManager.instance != null);
        Assert.Contains("device: setSplashTipText(\"\")", h.Output);
        int[] progress = Progress(h.Output, "StartupController OnLoadingStarted", "MainController Awake");
        Assert.Equal(100, progress.Last());
        // Progress during loading starts just above zero, never goes down and reaches exactly 100
        // before MainController wakes.
        Assert.True(progress.First() > 0 && progress.First() < 5);
        Assert.Equal(progress.OrderBy(p => p), progress);
        // After two more seconds only one Main and one GameManager exist and loading finished
        // once, so nothing loads twice.
        Wait(2f);
        Assert.Single(Engine.FindAll<Main>());
        Assert.Single(Engine.FindAll<GameManager>());
        Assert.Equal(1, Regex.Matches(h.Output, "OnLoadingFinished").Count);
    }

    [Fact]
    public void TheNativeInterfaceIsMadeOnceAndKeptAcrossSceneLoads()
    {
        using var h = new Harness();
        var native = Main.NativeInterface;
        // The interface is a child of the single Main, which keeps it alive across the settings
        // round trip.
        Assert.Same(Engine.FindAll<Main>().Single().transform, native.transform.parent);
        Click("Canvas/Main/SettingsButton");
        Click("Canvas/CloseButton");
        Wait(0.1f);
        Assert.True(Main.NativeInterface == native);
        Assert.Single(Engine.FindAll<Renrebex.Sdk.NativeInterface>());
        Assert.Single(Engine.FindAll<GameManager>());
    }

    [Fact]
    public void TheGameStartsWithItsDefaultsAndCountsLaunches()
    {
        using var h = new Harness(RuntimePlatform.Android);
        Assert.Equal(1, Gm.gameSessionsCounter);
        Assert.True(Gm.unlockedCharacters[0].unlocked && Gm.unlockedCharacters[0].availableClothes[0].unlocked);
        Assert.False(Gm.unlockedCharacters[1].unlocked);
        Assert.True(Gm.unlockedBackgrounds[0].unlocked);
        Assert.Equal(10, Gm.CurrentGumballCost);
        Assert.Equal(25, Engine.FindAll<CharacterToggle>().Count());
        Assert.Equal(Scenes.Backgrounds, Engine.FindAll<BackgroundToggle>().Count());
        // After Main wakes the splash resumes at 70 or more and reports 100 exactly once before it
        // is hidden.
        int[] progress = Progress(h.Output, "MainController Awake", "hideSplash");
        Assert.True(progress.First() >= 70);
        Assert.Equal(100, progress.Last());
        Assert.Single(progress, p => p == 100);
        Assert.Contains("device: fetchRewardedVideo()", h.Output);
        Assert.Contains("device: retrieveIapPrices()", h.Output);
        Assert.True(MonoSingleton<SoundManager>.Instance.AllowMusic);
        Assert.Equal(GameplayStatus.Menu, Events.Instance.GameplayStatus);
        // A second manager beside the kept one removes itself without counting a launch.
        Object.Instantiate(Gm.gameObject);
        Wait(0.1f);
        // The saved counter stays at 1, so the duplicate neither counted a launch nor left a
        // second manager.
        Assert.Equal(1, PlayerPrefs.GetInt(Application.productName + "_GameSessionsCounter"));
        Assert.Single(Engine.FindAll<GameManager>());
        // A restart reloads the saved counter and counts one more launch, giving 2.
        h.Restart();
        Assert.Equal(2, Gm.gameSessionsCounter);
    }
}
