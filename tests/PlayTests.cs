/*
 * Plays rounds in the default harness and checks gameplay: when cakes spawn, scoring and
 * perfect-landing coins, jumping, hits, the second chance, double coins, game over, power-ups, the
 * spawner's timing and directions, the camera and pause. Most tests start with NewGameUntilCake,
 * then use JumpOnto, Wait and RunUntil to step game time and read state from Gm, Player,
 * PlayerJump and Spawner. A landing value of 1.5f gives a perfect landing and 2.3f a plain one.
 * Several tests change game data first so that timing or spawns are predictable.
 */
using System.Linq;
using TinyRoar.Framework;
using UnityEngine;
using Xunit;
using static Harness;

public class PlayTests
{
    [Fact]
    public void NewGameShowsIngameAndCakesSlideInAfterTwoSeconds()
    {
        using var h = new Harness();
        Click("Canvas/Main/PlayButton");
        Assert.True(Shown(Layer.Ingame));
        Assert.Equal(0, Gm.currentScore);
        Assert.Equal(GameplayStatus.Game, Events.Instance.GameplayStatus);
        // No cake exists 1.9 s after the start, but one does by 2.2 s, which brackets a two-second
        // delay.
        Wait(1.9f);
        Assert.Null(MovingCake());
        Wait(0.3f);
        CakePiece cake = MovingCake();
        Assert.NotNull(cake);
        // A new cake starts more than 3.5 units to one side and slides in from there.
        Assert.True(Mathf.Abs(cake.transform.position.x) > 3.5f);
    }

    [Fact]
    public void LandingOnACakeScoresOnceAndAPerfectLandingAddsACoin()
    {
        using var h = new Harness();
        CakePiece first = NewGameUntilCake();
        JumpOnto(first, 2.3f);
        Assert.Equal(1, Gm.currentScore);
        // Waiting another second keeps the score at 1, so one landing counts only once. The plain
        // landing earns no coin.
        Wait(1f);
        Assert.Equal(1, Gm.currentScore);
        Assert.Equal(0, Gm.currentCoinsPerRound);

        int coins = Gm.currentCoins;
        CakePiece second = MovingCake();
        // The 1.5f landing is perfect: score 2, one coin added to both totals, and the cake's
        // Perfect marker is shown.
        JumpOnto(second, 1.5f);
        Assert.True(second.reachedDestination);
        Assert.Equal(2, Gm.currentScore);
        Assert.Equal(coins + 1, Gm.currentCoins);
        Assert.Equal(1, Gm.currentCoinsPerRound);
        Assert.True(second.transform.Find("Perfect").gameObject.activeSelf);
    }

    [Fact]
    public void DoubleCoinsGivesTwoForAPerfectLanding()
    {
        using var h = new Harness();
        CakePiece first = NewGameUntilCake();
        // With doubleCoinsEnabled, a perfect landing pays 2 instead of 1, both in total coins and
        // in coins per round.
        Gm.doubleCoinsEnabled = true;
        int coins = Gm.currentCoins;
        JumpOnto(first, 1.5f);
        Assert.Equal(coins + 2, Gm.currentCoins);
        Assert.Equal(2, Gm.currentCoinsPerRound);
    }

    [Fact]
    public void AJumpNeedsTheGround()
    {
        using var h = new Harness();
        NewGameUntilCake();
        Click("Canvas/Ingame/PlayArea");
        // After 0.3 s the player is in the air, so the second click must not start a new jump. Its
        // target stays below the current height plus 0.5.
        Wait(0.3f);
        float height = Player.transform.position.y;
        Assert.False(PlayerJump.grounded);
        Click("Canvas/Ingame/PlayArea");
        Assert.True(Player.jumpHeightDestPos < height + 0.5f);
    }

    [Fact]
    public void AHitStopsPlayAndOffersTheSecondChance()
    {
        using var h = new Harness();
        NewGameUntilCake();
        // The player is never jumped here, so waiting for pushed means a moving cake hits the
        // player.
        GameObject music = MonoSingleton<SoundManager>.Instance.transform.Find("Audio: BGMMain").gameObject;
        Assert.True(RunUntil(() => Player.pushed));
        Assert.Equal(GameplayStatus.Menu, Events.Instance.GameplayStatus);
        Wait(0.3f);
        // Destroyed Unity objects still have a non-null C# reference, so this uses Unity's
        // overloaded ==. Assert.Null would fail here.
        Assert.True(music == null);
        Assert.NotNull(MonoSingleton<SoundManager>.Instance.transform.Find("Audio: TomHit"));
        Assert.True(Shown(Layer.SecondChance));
    }

    [Fact]
    public void SecondChanceByVideoContinuesOnTheStack()
    {
        using var h = new Harness();
        CakePiece first = NewGameUntilCake();
        JumpOnto(first, 2.3f);
        Assert.True(RunUntil(() => Player.pushed));
        Wait(0.3f);
        Click("Canvas/SecondChance/WatchVideoButton");
        // The editor video flow has the state still at Menu after 0.9 s and back at Game by 1.1 s.
        Wait(0.9f);
        Assert.Equal(GameplayStatus.Menu, Events.Instance.GameplayStatus);
        Wait(0.2f);
        Assert.Equal(GameplayStatus.Game, Events.Instance.GameplayStatus);
        Assert.True(Shown(Layer.Ingame));
        Assert.False(Shown(Layer.SecondChance));
        Assert.Equal(1, Gm.currentScore);
        // Play goes on from the existing stack: the score stays 1, one fixed cake remains, the
        // bonus buttons stay hidden and the player starts above that cake.
        Assert.Equal(1, Spawner.fixedCakesContainer.childCount);
        Assert.All(Gm.bonusButtons, b => Assert.False(b.gameObject.activeSelf));
        Assert.True(Player.transform.position.y > first.transform.position.y);

        // The video used the second chance up: the next hit ends the game.
        Assert.True(RunUntil(() => Shown(Layer.SecondChance) || Shown(Layer.GameOver), 15f));
        Assert.False(Shown(Layer.SecondChance));
    }

    [Fact]
    public void WhenTheHeartRunsOutTheGameEndsOrOffersDoubleCoins()
    {
        using var h = new Harness();
        NewGameUntilCake();
        Assert.True(RunUntil(() => Player.pushed));
        Assert.True(RunUntil(() => Shown(Layer.GameOver), 8f));
        // A round that ends with no coins earned goes straight to game over and skips the
        // double-coins offer.
        Assert.False(Shown(Layer.DoubleCoins));

        Click("Canvas/GameOver/RestartButton");
        RunUntil(() => MovingCake() != null);
        JumpOnto(MovingCake(), 1.5f);
        // This round earns one coin, so after the second chance the double-coins layer comes up
        // instead of game over.
        Assert.Equal(1, Gm.currentCoinsPerRound);
        Assert.True(RunUntil(() => Player.pushed));
        Assert.True(RunUntil(() => Shown(Layer.SecondChance)));
        Assert.True(RunUntil(() => Shown(Layer.DoubleCoins), 6f));
        Assert.False(Shown(Layer.GameOver));
    }

    [Fact]
    public void DoubleCoinsByVideoAddsTheRoundsCoinsAgainThenEnds()
    {
        using var h = new Harness();
        JumpOnto(NewGameUntilCake(), 1.5f);
        int coins = Gm.currentCoins;
        Assert.True(RunUntil(() => Player.pushed));
        Assert.True(RunUntil(() => Shown(Layer.DoubleCoins), 6f));
        Click("Canvas/DoubleCoins/WatchVideoButton");
        Wait(1.2f);
        // The round's single coin is paid again: the total rises by 1, the coin text matches, and
        // the total is saved under the product name plus "_Coins".
        Assert.Equal(coins + 1, Gm.currentCoins);
        Assert.Equal(coins + 1 + "", Gm.coinsText.text);
        Assert.Equal(coins + 1, PlayerPrefs.GetInt(Application.productName + "_Coins"));
        Assert.True(RunUntil(() => Shown(Layer.GameOver), 3f));
    }

    [Fact]
    public void AContinueAfterGameOverIsRefused()
    {
        using var h = new Harness();
        NewGameUntilCake();
        Gm.GameOver(false);
        Wait(0.1f);
        // Asking to continue once game over has started is ignored; the game-over layer stays up.
        Gm.ResetGame(true);
        Assert.False(Shown(Layer.Ingame));
        Assert.True(Shown(Layer.GameOver));
    }

    [Fact]
    public void GameOverShowsTheNewHighscoreOnlyWhenItRose()
    {
        using var h = new Harness();
        JumpOnto(NewGameUntilCake(), 2.3f);
        Assert.True(RunUntil(() => Shown(Layer.GameOver), 12f));
        Animator panel = Singleton<LayerManager>.Instance.GetLayerEntry(Layer.GameOver).LayerConfig.transform.GetChild(0).GetComponent<Animator>();
        // The first round lifts the high score from 0 to 1, so the panel plays the new-high-score
        // fade-in.
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("FadeInNewHighscore"));
        Assert.Equal(1, Gm.highScore);
        Wait(1.5f);
        // 1.5 s after game over the stack is cleared and gravity is off for the player.
        Assert.Equal(0, Spawner.fixedCakesContainer.childCount);
        Assert.Equal(0f, Player.GetComponent<Rigidbody2D>().gravityScale);

        // The next round ends without a cake landed, so it does not beat 1 and the plain fade-in
        // plays on the same panel.
        Click("Canvas/GameOver/RestartButton");
        Assert.True(RunUntil(() => Shown(Layer.GameOver), 12f));
        Assert.True(panel.GetCurrentAnimatorStateInfo(0).IsName("FadeIn"));
    }

    [Fact]
    public void PowerUpButtonsFollowTheirCountsAndLockWhenTheCountdownEnds()
    {
        using var h = new Harness();
        // Counts 1, 0 and 2 mean the rocket button is usable and the helmet button is not.
        Gm.rocketPowerUpCount = 1;
        Gm.helmetPowerUpCount = 0;
        Gm.doubleCoinsPowerUpCount = 2;
        Click("Canvas/Main/PlayButton");
        Assert.True(Gm.bonusButtons[0].interactable);
        Assert.False(Gm.bonusButtons[1].interactable);
        // Using double coins takes 2 down to 1, saves 1 under "_PowerUpThree" and locks the button
        // for this round. A second click changes neither the count nor the saved value.
        Click("Canvas/Ingame/DoubleCoinsButton");
        Assert.True(Gm.doubleCoinsEnabled);
        Assert.Equal(1, Gm.doubleCoinsPowerUpCount);
        Assert.Equal("1", Gm.bonusButtons[2].transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(1, PlayerPrefs.GetInt(Application.productName + "_PowerUpThree"));
        Assert.False(Gm.bonusButtons[2].interactable);
        Click("Canvas/Ingame/DoubleCoinsButton");
        Assert.Equal(1, Gm.doubleCoinsPowerUpCount);
        Assert.Equal(1, PlayerPrefs.GetInt(Application.productName + "_PowerUpThree"));
        Click("Canvas/Ingame/RocketButton");
        Assert.False(Gm.bonusButtons[0].interactable);
        // After 2.6 s the countdown is over and every power-up button is locked, whatever its
        // count.
        Wait(2.6f);
        Assert.All(Gm.bonusButtons, b => Assert.False(b.interactable));
    }

    [Fact]
    public void TheRocketFiresOnceWhenArmedAtTheCountdownEnd()
    {
        using var h = new Harness();
        Gm.rocketPowerUpCount = 1;
        FixedSpeed();
        Click("Canvas/Main/PlayButton");
        Click("Canvas/Ingame/RocketButton");
        Assert.Equal(0, Gm.currentScore);
        // The rocket armed during the countdown fires at its end: the score jumps straight to
        // superJumpStartStacksNumber and the super jump runs. When it ends, cakes are left stacked
        // and the player is above 0.
        Wait(2.6f);
        int stacks = Gm.gameData.superJumpStartStacksNumber;
        Assert.Equal(stacks, Gm.currentScore);
        Assert.True(PlayerJump.superJumping);
        Assert.True(RunUntil(() => !PlayerJump.superJumping, 10f));
        Assert.True(Spawner.fixedCakesContainer.childCount > 0);
        Assert.True(Player.transform.position.y > 0);

        // A second countdown-over call does not fire the rocket again; the score stays at the
        // stack count.
        Gm.OnCountdownOver();
        Assert.False(PlayerJump.superJumping);
        Assert.Equal(stacks, Gm.currentScore);
    }

    [Fact]
    public void TheHelmetBreaksInsteadOfAFall()
    {
        using var h = new Harness();
        Gm.helmetPowerUpCount = 1;
        NewGameUntilCake();
        Click("Canvas/Ingame/HelmetButton");
        Assert.True(Player.Invincible);
        Assert.Equal("ITEM_Helmet", Player.GetComponent<Spine.Unity.SkeletonAnimator>().skeleton.Skin);
        // The helmet is taken off by the hit, which needs a cake jumped on before.
        PlayerJump.lastCakePieceJumpedOn = GameObject.Find("Ground");
        // The hit takes off the helmet instead of pushing the player. Play goes on, the moving
        // cakes are cleared within 0.1 s and the Helmet child becomes active.
        Assert.True(RunUntil(() => !Player.Invincible));
        Assert.False(Player.pushed);
        Assert.Equal(GameplayStatus.Game, Events.Instance.GameplayStatus);
        Wait(0.1f);
        Assert.Equal(0, Spawner.movingCakesContainer.childCount);
        Assert.True(Player.transform.Find("Helmet").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(0f, PowerUps.Invincibility)]
    [InlineData(101f, PowerUps.SuperJump)]
    public void APowerUpInFlightIsAppliedOnTouch(float helmetVsRocketRatio, PowerUps kind)
    {
        using var h = new Harness();
        JumpOnto(NewGameUntilCake(), 2.3f);
        // The ratio in each data row picks the power-up kind: 0 gives the helmet's invincibility
        // and 101 the super jump. forceSpawnSpecialObject makes the next spawn a power-up.
        Gm.gameData.difficultiesList.ForEach(d => d.HelmetVsRocketRatio = helmetVsRocketRatio);
        Spawner.forceSpawnSpecialObject = true;
        Assert.True(RunUntil(() => Spawner.powerUpsContainer.childCount > 0, 4f));
        CakePiece powerUp = Spawner.powerUpsContainer.GetChild(0).GetComponent<CakePiece>();
        Assert.Equal(kind, powerUp.powerUp);
        // Moving the power-up just above the player makes them touch on the next frames, which
        // applies the effect. Another 0.05 s later the power-up is destroyed.
        powerUp.transform.position = Player.transform.position + new Vector3(0.2f, 0.5f, 0);
        Wait(0.05f);
        if (kind == PowerUps.Invincibility) Assert.True(Player.Invincible);
        else Assert.True(PlayerJump.superJumping);
        Wait(0.05f);
        Assert.True(powerUp == null);
    }

    [Fact]
    public void TheNextCakeWaitsTwoSecondsAfterAPowerUp()
    {
        using var h = new Harness();
        FixedSpeed();
        // A 0.2 s cake timer would normally spawn cakes almost at once. The ground counts as the
        // last cake so the spawner can run, and the first spawn is forced to be a power-up.
        Gm.gameData.difficultiesList[0].spawnTimerCake = 0.2f;
        PlayerJump.lastCakePieceJumpedOn = GameObject.Find("Ground");
        Spawner.forceSpawnSpecialObject = true;
        Click("Canvas/Main/PlayButton");
        Assert.True(RunUntil(() => Spawner.powerUpsContainer.childCount > 0, 3f));
        Object.Destroy(Spawner.powerUpsContainer.GetChild(0).gameObject);
        // Once the power-up is destroyed, no cake appears for 1.8 s, but one does within the next
        // 0.6 s. That brackets a two-second wait.
        Wait(1.8f);
        Assert.Null(MovingCake());
        Assert.True(RunUntil(() => MovingCake() != null, 0.6f));
    }

    [Fact]
    public void TheSpawnerFollowsTheDirectionSequenceAndStepsUpTheDifficulty()
    {
        using var h = new Harness();
        FixedSpeed();
        // nextDifficulty 3 makes the first difficulty hand over after three cakes. The short timer
        // gets four moving cakes out within a few seconds.
        Gm.gameData.difficultiesList[0].nextDifficulty = 3;
        Gm.gameData.difficultiesList[0].spawnTimerCake = 0.2f;
        Click("Canvas/Main/PlayButton");
        Wait(2.1f);
        Assert.True(RunUntil(() => Spawner.movingCakesContainer.childCount >= 4, 3f));
        var cakes = Spawner.movingCakesContainer.Cast<Transform>().Select(t => t.GetComponent<CakePiece>()).ToList();
        var directions = cakes.Select(c => c.currentDirection).Take(4).ToList();
        var rows = cakes.Select(c => c.transform.position.y).ToList();
        // A cake's direction matches the sign of its x position: left goes with negative x, right
        // with positive x.
        Assert.All(cakes, c => Assert.Equal(c.currentDirection == CakePiece.Direction.left ? -1 : 1, System.Math.Sign(c.transform.position.x)));
        // Two left by the first difficulty's sequence, one alternating when it runs out, then the
        // second difficulty's sequence from its start.
        Assert.Equal(new[] { CakePiece.Direction.left, CakePiece.Direction.left, CakePiece.Direction.right, CakePiece.Direction.right }, directions);
        // Rows are one cake height plus the spacing apart. GetCakeYPos(2, rows[0]) gives the third
        // row from the first row's height.
        float step = Spawner.GetCakeHeight(Spawner.cakePiecesPrefabsObj[0]) + Spawner.spaceBetweenCakePieces;
        Assert.Equal(step, rows[2] - rows[1], 3);
        Assert.Equal(Spawner.GetCakeYPos(2, rows[0]), rows[2], 3);
        Assert.True(Gm.currentDifficulty >= 2);
    }

    [Fact]
    public void CakeSpeedsAreCappedGloballyAndAgainstTheLastCake()
    {
        using var h = new Harness();
        GameData d = Gm.gameData;
        // The speed range is 5 to 6 and the global cap is 3, and the first cake is expected at 5
        // or below. With a power-up chance of 0, only cakes spawn.
        d.cakeSlowSpeedMin = 5f; d.cakeSlowSpeedMax = 6f;
        d.GlobalMaxCakeSpeed = 3f;
        d.difficultiesList[0].spawnChancePowerUps = 0;
        Click("Canvas/Main/PlayButton");
        Assert.True(RunUntil(() => MovingCake() != null));
        Assert.True(MovingCake().speed <= 5f);

        // With the last cake slowed to 1 and the pool emptied, the next spawn is a new cake at
        // index 0. Its speed comes out as 1 + 0.5 = 1.5, which is the last cake's speed plus the
        // spawn timer and below the 2.9 floor and cap.
        Spawner.lastSpawnedCakePieceObj.GetComponent<CakePiece>().speed = 1f;
        d.cakeSlowSpeedMin = d.GlobalMaxCakeSpeed = 2.9f;
        d.difficultiesList[0].spawnTimerCake = 0.5f;
        int count = Spawner.poolCakePiecesList.Count;
        Spawner.poolCakePiecesList.ForEach(o => Object.Destroy(o));
        Spawner.poolCakePiecesList.Clear();
        Assert.True(RunUntil(() => Spawner.poolCakePiecesList.Count > 0, 4f));
        Assert.Equal(1f + d.difficultiesList[0].spawnTimerCake, Spawner.poolCakePiecesList[0].GetComponent<CakePiece>().speed, 3);
    }

    [Fact]
    public void TheRibbonMarksTheLastHighScoreAndFiresOnce()
    {
        using var h = new Harness();
        Gm.highScore = 1;
        CakePiece cake = NewGameUntilCake();
        // With high score 1, the ribbon line sits at the height of row 1 from the base -2.1.
        Assert.Equal(Spawner.GetCakeYPos(1, -2.1f), Spawner.highScoreLineObj.transform.position.y, 3);
        Animator ribbon = Spawner.highScoreLineObj.GetComponent<Animator>();
        Assert.DoesNotContain("Ribbon", ribbon.triggers);
        JumpOnto(cake, 2.3f);
        // Landing on the cake that reaches the old high score sets the Ribbon trigger.
        // RibbonAnimate.animate reads false afterwards, so the ribbon does not fire again.
        Assert.Contains("Ribbon", ribbon.triggers);
        Assert.False(RibbonAnimate.animate);
    }

    [Fact]
    public void TheCameraFollowsTheLastCakeAndZoomsAtGameOver()
    {
        using var h = new Harness();
        Camera camera = Gm.mainCamera;
        CakePiece cake = NewGameUntilCake();
        float zoomedOut = camera.fieldOfView;
        JumpOnto(cake, 2.3f);
        Wait(3f);
        // Three seconds after the landing, the camera rests one unit above the landed cake,
        // checked to one decimal.
        Assert.Equal(cake.transform.position.y + 1f, camera.transform.position.y, 1);
        Gm.GameOver(false);
        Wait(1f);
        // At game over the field of view shrinks below its value during play, which zooms in.
        Assert.True(camera.fieldOfView < zoomedOut);
    }

    [Fact]
    public void PauseHoldsTheCakesAndFreezesTime()
    {
        using var h = new Harness();
        CakePiece cake = NewGameUntilCake();
        Wait(0.5f);
        Click("Canvas/Ingame/PauseButton");
        // Pause sets timeScale to 0, so a second of waiting leaves the cake's x unchanged to four
        // decimals.
        Assert.Equal(0f, Time.timeScale);
        float x = cake.transform.position.x;
        Wait(1f);
        Assert.Equal(x, cake.transform.position.x, 4);
        Click("Canvas/Pause/ResumeButton");
        Assert.Equal(1f, Time.timeScale);
        Wait(0.5f);
        // After resume, time runs at 1 again and the cake moves more than 0.3 in half a second.
        Assert.True(cake.transform.position.x > x + 0.3f);
    }
}
