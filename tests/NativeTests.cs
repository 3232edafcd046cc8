/*
 * Drives the game as if it ran on an Android device: each test builds a harness for that platform,
 * plays or clicks through the game, and checks the "device: " lines in the captured output, which
 * are the native calls the game made. The reverse direction goes through Send, which delivers a
 * message to the NativeInterface object the way the native side would call back. Tests that call
 * h.Restart() check that state written before the restart comes back at the next start.
 */
using System;
using System.IO;
using System.Linq;
using Renrebex.Game;
using TinyRoar.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class NativeTests
{
    const string RemoveAds = "com.renrebex.talkingtomcakejump.removeads";

    /// <summary>
    /// Every native callback in these tests goes through here, so the receiving object's name must
    /// stay "NativeInterface". The text defaults to empty for callbacks that need no argument.
    /// </summary>
    static void Send(string method, string text = "") { AndroidDevice.UnitySendMessage("NativeInterface", method, text); }

    /// <summary>
    /// Building the harness with RuntimePlatform.Android makes the game's native calls appear as
    /// "device: " lines. The tests in ProgressTests use the default harness, whose output shows
    /// "Editor…Plugin" lines instead.
    /// </summary>
    static Harness Device() { return new Harness(RuntimePlatform.Android); }

    /// <summary>Plays a round on the device into a game over, with one cake landed on.</summary>
    static void RoundToGameOver()
    {
        // A jump with 2.3f lands without the perfect bonus; PlayTests shows this gives score 1 and
        // no coin. The round is then left to run until the player is pushed off, and the game-over
        // layer gets up to 8 seconds to appear.
        JumpOnto(NewGameUntilCake(), 2.3f);
        Assert.True(RunUntil(() => Player.pushed));
        Assert.True(RunUntil(() => Shown(Layer.GameOver), 8f));
        // The extra 0.3 s gives the game-over calls time to reach the output before callers check
        // it.
        Wait(0.3f);
    }

    [Fact]
    public void GameOverOnTheDeviceCommitsSubmitsAndShowsTheInterstitial()
    {
        using var h = Device();
        h.ClearOutput();
        RoundToGameOver();
        // The leaderboard submission carries 1, the score of the single cake landed on in
        // RoundToGameOver.
        Assert.Contains("device: submitLeaderboardScore(\"YOUR_ANDROID_LEADERBOARD_ID\", 1)", h.Output);
        // Only the start of the committed JSON is checked, so later keys may change freely; the hS
        // key carries the same score of 1.
        Assert.Contains("device: commitUserState(\"{\"hS\":1,", h.Output);
        Assert.Contains("device: syncUserState()", h.Output);
        Assert.Contains("device: showInterstitial()", h.Output);
        Assert.DoesNotContain("device: showRateThisAppIfPossible()", h.Output);

        // The sync comes on every 15th game over, the rate prompt on every 10th.
        h.ClearOutput();
        // Setting the counter to 9 makes the next game over the 10th. Ten is a multiple of 10 but
        // not of 15, so the rate prompt appears and the sync does not. The test also expects no
        // interstitial on this one.
        Gm.currentGameOverCounter = 9;
        Gm.GameOver(false);
        Wait(1.5f);
        Assert.DoesNotContain("device: syncUserState()", h.Output);
        Assert.DoesNotContain("showInterstitial", h.Output);
        Assert.Contains("device: showRateThisAppIfPossible()", h.Output);
        // The counter still reads 10 after a restart, so the increment is saved, not just held in
        // memory.
        h.Restart();
        Assert.Equal(10, Gm.currentGameOverCounter);
    }

    [Fact]
    public void ProgressOnTheDeviceIsReadBackAtTheNextStart()
    {
        using var h = Device();
        // The first start syncs the state but does not read it, because nothing has been committed
        // yet.
        Assert.Contains("device: syncUserState()", h.Output);
        Assert.DoesNotContain("device: readUserState()", h.Output);
        // These values are set directly and are only saved by the commit that RoundToGameOver
        // triggers at game over. The restart then shows that readUserState brings them all back.
        Gm.currentCoins = 57;
        Gm.rocketPowerUpCount = 2;
        Gm.unlockedCharacters[1].unlocked = true;
        Gm.unlockedCharacters[1].availableClothes[4].unlocked = true;
        RoundToGameOver();

        h.Restart();
        Assert.Contains("device: readUserState()", h.Output);
        Assert.Equal(1, Gm.highScore);
        Assert.Equal(57, Gm.currentCoins);
        Assert.Equal(2, Gm.rocketPowerUpCount);
        Assert.True(Gm.unlockedCharacters[1].availableClothes[4].unlocked);
    }

    [Fact]
    public void ASyncedStateRaisesCoinsButNeverLowersThemAndReplacesPowerUps()
    {
        using var h = Device();
        Gm.currentCoins = 40;
        Gm.helmetPowerUpCount = 5;
        // Coins in the payload (12) are below the current 40 and are ignored, while the helmet
        // count 1 replaces 5 outright. The comma lists unlock by position: the third entry of ubk
        // is 1, so background 2 becomes unlocked.
        Send("_OnUserStateSynced", "{\"hS\":9,\"c\":12,\"helmetPowerupCounter\":1,\"uckTom\":1,\"uckBen\":1,\"uclBen\":\"1,1\",\"ubk\":\"1,0,1\"}");
        Assert.Equal(40, Gm.currentCoins);
        Assert.Equal(1, Gm.helmetPowerUpCount);
        Assert.Equal(9, Gm.highScore);
        Assert.Equal("9", Gm.highScoreText.text);
        Assert.True(Gm.unlockedCharacters[2].availableClothes[1].unlocked);
        Assert.True(Gm.unlockedBackgrounds[2].unlocked);
        // A payload with only the coin key is enough: 80 is above 40, so coins rise and the coin
        // text refreshes too.
        Send("_OnUserStateSynced", "{\"c\":80}");
        Assert.Equal(80, Gm.currentCoins);
        Assert.Equal("80", Gm.coinsText.text);
    }

    [Fact]
    public void IapPricesShowTheRemoveAdsButtonsByTheLastEntry()
    {
        using var h = Device();
        // One priced remove-ads entry turns on both remove-ads buttons, fills in the shop price
        // and opens a popup.
        Send("_OnIapPricesRetrieved", RemoveAds + ":€1.99");
        Assert.True(Gm.removeAdsIAPButtonObj.activeSelf);
        Assert.True(Gm.removeAdsIAPButtonObjGameOverScreen.activeSelf);
        Assert.Equal("€1.99", Resolve("Canvas/Main/Shop/PriceText").GetComponent<Text>().text);
        Assert.NotNull(Resolve("Canvas/Popup(Clone)"));

        // Entries are separated by ";" and the buttons follow the last one; here that is "other",
        // so the button hides. A remove-ads entry priced "null" hides it as well.
        Send("_OnIapPricesRetrieved", RemoveAds + ":€1.99;other:€5");
        Assert.False(Gm.removeAdsIAPButtonObj.activeSelf);
        Send("_OnIapPricesRetrieved", RemoveAds + ":null");
        Assert.False(Gm.removeAdsIAPButtonObj.activeSelf);
        // An entry with no ":" separator makes the handler throw, and the test expects that
        // exception.
        Assert.ThrowsAny<Exception>(() => Send("_OnIapPricesRetrieved", "noprice"));
    }

    [Fact]
    public void TheStoreAnswersUnpaidAndAPaidRemoveAdsHidesTheButtonsForGood()
    {
        using var h = Device();
        Send("_OnIapPricesRetrieved", RemoveAds + ":€1.99");
        // The buy call reaches the device, but the device still reports the item as unpaid, so the
        // button flag stays set.
        Click("Canvas/Main/RemoveAdsButton");
        Assert.Contains("device: buyRemoveAdsInAppPurchase()", h.Output);
        Assert.True(Gm.showRemoveAdsIAPButton);

        // Once the device reports the item as paid, a restore hides the button. The second check
        // accepts either a store that is not a StorePlugin or one whose button is hidden.
        AndroidDevice.SetRemoveAdsPaidForTest(true);
        Click("Canvas/Main/RestorePurchasesButton");
        Assert.False(Gm.showRemoveAdsIAPButton);
        Assert.False(Main.NativeInterface.Store is Renrebex.Sdk.StorePlugin store && store.RemoveAdsIapButtonVisible);
        // After the restart, new prices no longer bring the button back, so the paid state
        // persists.
        h.Restart();
        Send("_OnIapPricesRetrieved", RemoveAds + ":€1.99");
        Assert.False(Gm.removeAdsIAPButtonObj.activeSelf);
    }

    [Fact]
    public void ARewardedVideoCloseContinuesDoublesOrEndsByTheFlags()
    {
        using var h = Device();
        JumpOnto(NewGameUntilCake(), 2.3f);
        Assert.True(RunUntil(() => Player.pushed));
        Assert.True(RunUntil(() => Shown(Layer.SecondChance)));
        Click("Canvas/SecondChance/WatchVideoButton");
        Assert.Contains("device: showRewardedVideo()", h.Output);
        // During the second chance, a rewarded close with a reward resumes play and uses up the
        // second chance.
        Send("_OnFullpageAdvertClosed", "isRewardedVideo:true;shouldGiveReward:true");
        Assert.Equal(GameplayStatus.Game, Events.Instance.GameplayStatus);
        Assert.False(Gm.secondChance);

        Gm.currentCoinsPerRound = 3;
        int coins = Gm.currentCoins;
        // With doubleCoins set, the same callback pays out the round's coins again instead of
        // continuing: 3 coins per round gives coins + 3. Game over follows within 1.5 s.
        Gm.doubleCoins = true;
        Send("_OnFullpageAdvertClosed", "isRewardedVideo:true;shouldGiveReward:true");
        Wait(0.1f);
        Assert.Equal(coins + 3, Gm.currentCoins);
        Assert.True(RunUntil(() => Shown(Layer.GameOver), 1.5f));

        Click("Canvas/GameOver/RestartButton");
        // A rewarded close without a reward leaves the game on the game-over layer.
        Send("_OnFullpageAdvertClosed", "isRewardedVideo:true;shouldGiveReward:false");
        Wait(0.1f);
        Assert.True(Shown(Layer.GameOver));
    }

    [Fact]
    public void NewsReadyShowsTheButtonsWithTheImageOrHidesThemWhenItIsMissing()
    {
        using var h = Device();
        string image = Path.Combine(h.Prefs, "news.png");
        Directory.CreateDirectory(h.Prefs);
        // Only the PNG signature and the last bytes of the width and height fields are set, and
        // the remaining bytes stay zero. That is enough for the game to read the size, and the
        // width comes back as 40.
        byte[] png = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(png, 0);
        png[19] = 40; png[23] = 30;
        File.WriteAllBytes(image, png);
        Send("_OnManualNewsReady", image);
        // The news button is found as a sibling of the main remove-ads button, under the same
        // parent.
        GameObject news = Gm.removeAdsIAPButtonObj.transform.parent.Find("NewsButton").gameObject;
        Assert.True(news.activeSelf);
        Texture texture = news.GetComponentInChildren<RawImage>().texture;
        Assert.Equal(40, texture.width);
        Click("Canvas/Main/NewsButton");
        Assert.Contains("device: showNews()", h.Output);

        // When the path does not exist, the news button hides instead of showing a broken image.
        Send("_OnManualNewsReady", Path.Combine(h.Prefs, "missing.png"));
        Assert.False(news.activeSelf);
    }

    [Fact]
    public void ConfigurationAndVideoStateShowPopupsAndRefreshTexts()
    {
        using var h = Device();
        Gm.highScore = 4;
        // A configuration change refreshes the high score text from the current value (4 here).
        Send("_OnConfigurationStateChanged", "true");
        Assert.Equal("4", Gm.highScoreText.text);
        Send("_OnRewardedVideoStateChanged", "true");
        var popups = Engine.FindAll<PopupController>().Select(p => p.GetComponentInChildren<Text>().text).ToList();
        // Each of the two messages opens its own popup, in the order sent, with the texts shown.
        Assert.Equal(new[] { "OnConfigurationStateChanged", "_OnRewardedVideoStateChanged, isReadyToShow=True" }, popups);
        // The index "[1]" picks the second popup clone, so closing it leaves exactly one.
        Click("Canvas/Popup(Clone)[1]/CloseButton");
        Assert.Single(Engine.FindAll<PopupController>());
    }

    [Fact]
    public void TheMusicFollowsTheDeviceSettingOutsidePlay()
    {
        using var h = Device();
        SoundManager sound = MonoSingleton<SoundManager>.Instance;
        // Each device setting change is given just over five seconds before it is checked. Music
        // off removes the background music source, and turning it on again restores it.
        Wait(5f);
        AndroidDevice.MusicEnabled = false;
        Wait(5.1f);
        Assert.False(sound.AllowMusic);
        Assert.Null(sound.transform.Find("Audio: BGMMain"));
        AndroidDevice.MusicEnabled = true;
        AndroidDevice.SfxEnabled = false;
        Wait(5.1f);
        Assert.True(sound.AllowMusic);
        Assert.False(sound.AllowSoundeffect);
        Assert.NotNull(sound.transform.Find("Audio: BGMMain"));

        // Once a game is running, switching music off on the device leaves AllowMusic on, even
        // after six seconds.
        Gm.StartGame();
        AndroidDevice.MusicEnabled = false;
        Wait(6f);
        Assert.True(sound.AllowMusic);
    }

    [Fact]
    public void TheGamesNativeCallsReachTheDevice()
    {
        using var h = Device();
        Send("_OnIapPricesRetrieved", RemoveAds + ":€1.99");
        h.ClearOutput();
        foreach (string button in new[] { "LeaderboardButton", "FacebookButton", "ShowBannerButton", "HideBannerButton", "NativeSettingsButton", "RestorePurchasesButton", "Shop/RemoveAdsPriceButton" })
            Click("Canvas/Main/" + button);
        // Only "device: " lines are kept; the first 8 characters, which are that prefix, are cut
        // off, and calls starting with "get" are dropped. So "device: showBanner()" becomes
        // "showBanner()". The list must match the click order exactly. RemoveAdsPriceButton only
        // works because prices were sent first.
        Assert.Equal(new[] { "showLeaderboard(\"YOUR_ANDROID_LEADERBOARD_ID\")", "openFacebookPage()", "showBanner()", "hideBanner()", "showSettings()", "restoreInAppPurchases()", "buyRemoveAdsInAppPurchase()" },
            h.Output.Split('\n').Where(l => l.StartsWith("device: ")).Select(l => l.Substring(8).Trim()).Where(l => !l.StartsWith("get")));

        Click("Canvas/Main/SettingsButton");
        Wait(0.1f);
        // The settings screen shows the device's unique identifier as its text.
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Resolve("Canvas/UdidText").GetComponent<Text>().text);
        h.ClearOutput();
        Click("Canvas/InterstitialButton");
        Click("Canvas/FetchVideoButton");
        Assert.Contains("device: showInterstitial()", h.Output);
        Assert.Contains("device: fetchRewardedVideo()", h.Output);
    }
}
