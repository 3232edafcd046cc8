using System.Linq;
using Spine.Unity;
using TinyRoar.Framework;
using UnityEngine;
using Xunit;
using static Harness;

/// <summary>
/// The small components: those the scenes hold through the example, the others put in the game
/// scene the way the game would.
/// </summary>
public class ComponentTests
{
    /// <summary>
    /// Makes a new object of that name and adds one T; the GameObject constructor registers the
    /// object with Engine.
    /// </summary>
    static T Put<T>(string name = "Thing") where T : Component { return new GameObject(name).AddComponent<T>(); }

    [Fact]
    public void ThePerfectCoinShowsThenHidesItself()
    {
        using var h = new Harness();
        // NewGameUntilCake fixes the cake speed and starts a game; the tap comes once the cake is
        // within 1.5 of the centre, and the player's Coin child is expected to show, then hide
        // itself within 0.6 seconds.
        JumpOnto(NewGameUntilCake(), 1.5f);
        GameObject coin = Player.transform.Find("Coin").gameObject;
        Assert.True(coin.activeSelf);
        Wait(0.6f);
        Assert.False(coin.activeSelf);
    }

    [Fact]
    public void TheTutorialHandShowsOnTheFirstGumballAndHidesOnCollect()
    {
        using var h = new Harness();
        Click("Canvas/Main/GumballButton");
        Click("Canvas/GumballAd/Gumball/BuyButton");
        Wait(1.1f);
        string hand = "Canvas/GumballAd/Gumball/Machine/Panel/RewardContainer/TutorialHand";
        Assert.True(Resolve(hand).activeSelf);
        Click("Canvas/GumballAd/Gumball/Machine/Panel/RewardContainer/CollectButton");
        Assert.False(Resolve(hand).activeSelf);
    }

    [Fact]
    public void TheRestartButtonsStartANewGame()
    {
        using var h = new Harness();
        // A jump is made first, so both restart buttons are checked from a game in progress, the
        // second after game over is forced directly.
        JumpOnto(NewGameUntilCake(), 2.3f);
        Click("Canvas/Ingame/PauseButton");
        Click("Canvas/Pause/RestartButton");
        Assert.Equal(0, Gm.currentScore);
        Assert.False(Shown(Layer.Pause));
        Gm.GameOver(false);
        Wait(0.2f);
        Click("Canvas/GameOver/RestartButton");
        Assert.True(Shown(Layer.Ingame));
        Assert.False(Gm.showMainMenu);
    }

    [Fact]
    public void TheInitializerStartsAMatchWithOneTouch()
    {
        using var h = new Harness();
        Put<Initializer>("Initializer");
        Wait(0.05f);
        Assert.False(Input.multiTouchEnabled);
        Assert.True(Shown(Layer.Ingame));
        Assert.Equal(GameplayStatus.Game, Events.Instance.GameplayStatus);
    }

    [Fact]
    public void DestroyingComponentsRemoveTheirObjectsInTime()
    {
        using var h = new Harness();
        DestroyAfter after = Put<DestroyAfter>();
        after.seconds = 0.5f;
        after.explosionParticleEffect = Engine.Prefab(new GameObject("Explosion"));
        ParticleSystem particle = Put<ParticleSystem>("Particle");
        particle.main.duration = 0.1f;
        particle.main.startLifetimeMultiplier = 0.2f;
        particle.gameObject.AddComponent<DestroyParticle>();
        DestroyCoin coin = Put<DestroyCoin>();
        GameObject disabled = Put<DisableGameObject>().gameObject;
        disabled.GetComponent<DisableGameObject>().DisableGameobject();
        coin.Destroy();
        // Expected timeline: at 0.05 s the coin is gone and the other object is inactive; at 0.45
        // s the particle, with duration 0.1 and lifetime 0.2, is gone while the 0.5 s DestroyAfter
        // remains; at 0.55 s that is gone too, leaving a copy of the explosion prefab.
        Wait(0.05f);
        // The stub's == makes a destroyed object equal null, so this holds once the destroy has
        // taken effect, though the reference is still set.
        Assert.True(coin == null);
        Assert.False(disabled.activeSelf);
        Wait(0.4f);
        Assert.True(after != null);
        Assert.True(particle == null);
        Wait(0.1f);
        Assert.True(after == null);
        Assert.NotNull(GameObject.Find("Explosion(Clone)"));
    }

    [Fact]
    public void ApplyForcePushesRightAndWrapsAround()
    {
        using var h = new Harness();
        ApplyForce force = Put<ApplyForce>();
        Rigidbody2D body = force.gameObject.AddComponent<Rigidbody2D>();
        // With gravity off, only the component changes the body's velocity, which is expected to
        // equal speed, go from 2 to 4 on AddForce and back on Restart.
        body.gravityScale = 0;
        force.speed = 2f;
        Wait(0.05f);
        Assert.Equal(2f, body.velocity.x, 3);
        Assert.Equal(60, Application.targetFrameRate);
        force.AddForce();
        Assert.Equal(4f, body.velocity.x, 3);
        force.Restart();
        Assert.Equal(2f, body.velocity.x, 3);
        force.transform.position = new Vector3(301, 0, 0);
        Wait(0.05f);
        Assert.Equal(-63f, force.transform.position.y, 3);
    }

    [Fact]
    public void CheckCollisionsColoursAnOverlapRed()
    {
        using var h = new Harness();
        SpriteRenderer sprite = Put<SpriteRenderer>();
        sprite.sprite = Sprite.Create("Block", 1, 1);
        sprite.gameObject.AddComponent<CheckCollisions>();
        // The one-unit block is expected to overlap the player at this offset and turn red; two
        // units further right it is expected to be white again, colours compared as strings.
        sprite.transform.position = Player.transform.position + new Vector3(0.5f, 0.5f, 0);
        Wait(0.05f);
        Assert.Equal(Color.red.ToString(), sprite.color.ToString());
        sprite.transform.position += new Vector3(2f, 0, 0);
        Wait(0.05f);
        Assert.Equal(Color.white.ToString(), sprite.color.ToString());
    }

    [Fact]
    public void TheFallingSoundIsTheSelectedCharacters()
    {
        using var h = new Harness();
        Gm.selectedCharacter = 3;
        AudioSource source = Put<AudioSource>();
        source.gameObject.AddComponent<PlayFallingSound>();
        Wait(0.05f);
        Assert.Equal("HankFalling", source.clip.name);
    }

    [Fact]
    public void SpineAnimationsPlayTheFirstThenLoopTheSecond()
    {
        using var h = new Harness();
        SkeletonGraphic graphic = Put<SkeletonGraphic>();
        // The components are added while the object is inactive; after activation the queue is
        // expected to hold the list component's animations, the second looping, and the click
        // component's only after OnClickPlay.
        graphic.gameObject.SetActive(false);
        graphic.gameObject.AddComponent<SpineAnimationList>().AnimationList = new System.Collections.Generic.List<string> { "wave", "idle" };
        SpineAnimationOnClick onClick = graphic.gameObject.AddComponent<SpineAnimationOnClick>();
        onClick.AnimationList = new System.Collections.Generic.List<string> { "jump", "idle" };
        graphic.gameObject.SetActive(true);
        Assert.Equal(new[] { "wave", "idle" }, graphic.AnimationState.Queue.Select(e => e.Animation));
        Assert.True(graphic.AnimationState.Queue[1].Loop);
        Wait(0.05f);
        onClick.OnClickPlay();
        Assert.Equal(new[] { "jump", "idle" }, graphic.AnimationState.Queue.Select(e => e.Animation));
    }

    [Fact]
    public void UnlockEverythingOpensAllInMemory()
    {
        using var h = new Harness();
        Gm.UnlockEverything();
        Assert.Equal(9999, Gm.currentCoins);
        Assert.Equal(10, Gm.helmetPowerUpCount);
        Assert.All(Gm.unlockedCharacters, c => Assert.True(c.unlocked && c.availableClothes.All(k => k.unlocked)));
        Assert.All(Gm.unlockedBackgrounds, b => Assert.True(b.unlocked));
        // A stored count of 0 shows the unlocked power-ups were not written under this key.
        Assert.Equal(0, PlayerPrefs.GetInt(Application.productName + "_PowerUpTwo"));
    }
}
