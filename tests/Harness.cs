using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TinyRoar.Framework;
using UnityEngine;

/// <summary>
/// Starts the example's scenes afresh for a test: a new PlayerPrefs folder, the chosen platform,
/// "Startup" loaded and run until the game has started. Console output is kept for checks.
/// </summary>
public class Harness : IDisposable
{
    public readonly string Prefs = Path.Combine(Path.GetTempPath(), "game-prefs-" + Guid.NewGuid());
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Harness(RuntimePlatform platform = RuntimePlatform.LinuxEditor, bool start = true)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Prefs);
        Console.SetOut(output);
        Engine.Platform = platform;
        // A new process: the splash plugin, made once per run, is made again for this platform.
        typeof(Renrebex.Sdk.NativeInterface).GetField("splashScreen", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
        if (start) Restart();
    }

    /// <summary>A new start of the program on the same PlayerPrefs folder.</summary>
    public void Restart()
    {
        Engine.Reset();
        AndroidDevice.Reset();
        PlayerJump.superJumping = false;
        Engine.Start("Startup");
        Engine.RunSeconds(1.2f);
    }

    public string Output { get { return output.ToString(); } }
    public void ClearOutput() { output.GetStringBuilder().Clear(); }
    public static GameManager Gm { get { return GameManager.instance; } }
    public static PlayerJump Player { get { return Engine.FindAll<PlayerJump>().First(); } }
    public static CakePiecesSpawner Spawner { get { return Gm.cakePiecesSpawner; } }

    public static bool Shown(Layer layer) { return Singleton<LayerManager>.Instance.GetLayerEntry(layer).LayerConfig.gameObject.activeSelf; }
    public static void Click(string path) { Program.Click(path); }
    public static GameObject Resolve(string path) { return Program.Resolve(path); }
    public static void Wait(float seconds) { Engine.RunSeconds(seconds); }

    /// <summary>Runs frames until the condition holds; false after the limit.</summary>
    public static bool RunUntil(Func<bool> condition, float limit = 10f)
    {
        for (float t = 0; t < limit; t += Engine.FrameTime)
        {
            if (condition()) return true;
            Engine.Frame();
        }
        return condition();
    }

    /// <summary>The cakes slide at one fixed speed, so a jump can be timed.</summary>
    public static void FixedSpeed(float speed = 1.2f)
    {
        GameData d = Gm.gameData;
        d.cakeSlowSpeedMin = d.cakeSlowSpeedMax = d.cakeMediumSpeedMin = d.cakeMediumSpeedMax = d.cakeFastSpeedMin = d.cakeFastSpeedMax = speed;
        d.GlobalAddSpeedPerScore = 0;
        foreach (Difficulty difficulty in d.difficultiesList) difficulty.spawnChancePowerUps = 0;
        foreach (GameObject prefab in Spawner.cakePiecesPrefabsObj) prefab.GetComponent<CakePiece>().useMultiplierSpeed = false;
    }

    public static CakePiece MovingCake()
    {
        return Spawner.movingCakesContainer.Cast<Transform>().Select(t => t.GetComponent<CakePiece>()).FirstOrDefault(c => c);
    }

    /// <summary>A new game with fixed-speed cakes, run until the first cake slides in.</summary>
    public static CakePiece NewGameUntilCake()
    {
        FixedSpeed();
        Click("Canvas/Main/PlayButton");
        RunUntil(() => MovingCake() != null);
        return MovingCake();
    }

    /// <summary>Taps when the sliding cake is that far from the centre, then runs until the player lands again.</summary>
    public static void JumpOnto(CakePiece cake, float distance)
    {
        RunUntil(() => Math.Abs(cake.transform.position.x) <= distance);
        Click("Canvas/Ingame/PlayArea");
        RunUntil(() => !PlayerJump.grounded, 1f);
        RunUntil(() => PlayerJump.grounded || Player.pushed, 5f);
        Wait(0.1f);
    }

    public void Dispose()
    {
        Engine.Reset();
        Console.SetOut(console);
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", null);
        try { Directory.Delete(Prefs, true); } catch (IOException) { }
    }
}
