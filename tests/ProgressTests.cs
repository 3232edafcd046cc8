/*
 * Checks progress outside a round: the gumball machine's prices and rewards, picking outfits and
 * backgrounds, notification badges, and saving and restoring progress across a restart. Tests
 * change state through Gm, click through the customization screens by toggle paths, and read the
 * results from Gm fields, PlayerPrefs keys and the active state of UI objects. The last tests
 * check that, in the default harness, native features print editor plugin lines, or nothing at all
 * for the game's own buttons.
 */
using System.Linq;
using Spine.Unity;
using TinyRoar.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Harness;

public class ProgressTests
{
    /// <summary>
    /// Clones share one name, so a single toggle is picked by an index suffix such as "[6]".
    /// </summary>
    const string Toggles = "Canvas/Customization/Characters/CharacterContainer/CharacterToggle(Clone)";
    const string BackgroundToggles = "Canvas/Customization/Backgrounds/BackgroundContainer/BackgroundToggle(Clone)";

    static void Buy()
    {
        Click("Canvas/GumballAd/Gumball/BuyButton");
        // The 1.1 s wait lets the purchase finish and its reward be handed out before the next
        // check.
        Wait(1.1f);
    }

    [Fact]
    public void TheGumballTakesThePriceGivesACharacterFirstAndRaisesThePrice()
    {
        using var h = new Harness();
        var rewards = Gm.availableRewards.Select(r => r.rewardType + " " + r.characterId).ToList();
        Click("Canvas/Main/GumballButton");
        Buy();
        // Buying does not use up entries in availableRewards; the list is the same before and
        // after.
        Assert.Equal(rewards, Gm.availableRewards.Select(r => r.rewardType + " " + r.characterId));
        Assert.Equal(20, Gm.currentCoins);
        // One is subtracted for the character unlocked from the start, so exactly one more was won
        // and the first draw is a character.
        Assert.Equal(1, Gm.unlockedCharacters.Count(c => c.unlocked) - 1);
        Assert.True(GameObject.Find("RewardContainer"));
        Assert.Equal(15, Gm.CurrentGumballCost);
        Assert.Equal("15", Gm.gumballPriceText.text);
        // Searching from index 1 skips the starting character and finds the one just won. Its
        // outfit 0 is unlocked, a NewCloth notification is queued for it, and its unlock is saved
        // under its name.
        int won = Gm.unlockedCharacters.FindIndex(1, c => c.unlocked);
        Assert.True(Gm.unlockedCharacters[won].availableClothes[0].unlocked);
        Assert.Contains(Gm.notificationsManager.GetWrapper().notificationsList, n => n.notificationType == NotificationsManager.NotificationType.NewCloth && n.notificationId == won);
        Assert.Equal(1, PlayerPrefs.GetInt(Application.productName + "_" + Scenes.CharacterNames[won] + "Char"));

        Click("Canvas/GumballAd/Gumball/Machine/Panel/RewardContainer/CollectButton");
        // From 20 coins, the second buy at price 15 leaves 5 and raises the price to 20. The third
        // buy cannot pay 20 with 5, so the no-money layer shows and neither coins nor price
        // change.
        Buy();
        Assert.Equal(5, Gm.currentCoins);
        Buy();
        Assert.True(Shown(Layer.NoMoney));
        Assert.Equal(5, Gm.currentCoins);
        Assert.Equal(20, Gm.CurrentGumballCost);
    }

    [Fact]
    public void ThePriceStopsAtItsMaximum()
    {
        using var h = new Harness();
        Gm.CurrentGumballCost = Gm.maxGumballCost - 2;
        Click("Canvas/Main/GumballButton");
        // Raising from two below the maximum stops at the maximum instead of going past it. The
        // result is saved under "GumballPrice", which has no product-name prefix.
        Engine.FindAll<Gumball>().First().UpdateGumballPrice();
        Assert.Equal(Gm.maxGumballCost, Gm.CurrentGumballCost);
        Assert.Equal(Gm.maxGumballCost, PlayerPrefs.GetInt("GumballPrice"));
    }

    [Fact]
    public void RewardsAreNeverOwnedAlreadyAndFallBackToAPowerUp()
    {
        using var h = new Harness();
        Gm.currentCoins = 5000;
        Gm.CurrentGumballCost = 11;
        Click("Canvas/Main/GumballButton");
        for (int i = 0; i < 40; i++)
        {
            int owned = Gm.unlockedCharacters.Count(c => c.unlocked) + Gm.unlockedCharacters.Sum(c => c.availableClothes.Count(k => k.unlocked)) + Gm.unlockedBackgrounds.Count(b => b.unlocked);
            int powerUps = Gm.rocketPowerUpCount + Gm.helmetPowerUpCount + Gm.doubleCoinsPowerUpCount;
            // The price is reset to 11 before each buy, so its increases never run the 5000 coins
            // out over 40 buys.
            Gm.CurrentGumballCost = 11;
            Buy();
            int ownedAfter = Gm.unlockedCharacters.Count(c => c.unlocked) + Gm.unlockedCharacters.Sum(c => c.availableClothes.Count(k => k.unlocked)) + Gm.unlockedBackgrounds.Count(b => b.unlocked);
            int powerUpsAfter = Gm.rocketPowerUpCount + Gm.helmetPowerUpCount + Gm.doubleCoinsPowerUpCount;
            // Each buy brings something new, or a power-up.
            Assert.True(ownedAfter > owned || powerUpsAfter == powerUps + 1);
            // A character is only won once the one before it is unlocked.
            for (int c = 1; c < 5; c++) Assert.True(!Gm.unlockedCharacters[c].unlocked || Gm.unlockedCharacters[c - 1].unlocked);
        }

        // With everything unlocked, a buy can only pay out a power-up, which adds exactly one to
        // the total.
        Gm.UnlockEverything();
        int before = Gm.rocketPowerUpCount + Gm.helmetPowerUpCount + Gm.doubleCoinsPowerUpCount;
        Buy();
        Assert.Equal(before + 1, Gm.rocketPowerUpCount + Gm.helmetPowerUpCount + Gm.doubleCoinsPowerUpCount);
    }

    [Fact]
    public void TheGumballDrawsAmongItsCandidatesNotJustTheFirst()
    {
        using var h = new Harness();
        Gm.UnlockEverything();
        // A probability of 1 makes every draw a power-up, so 300 buys give 300 power-ups. About a
        // third, close to 100, should be rockets, and 60 to 135 allows for chance.
        Gm.powerUpRewardProbability = 1f;
        Gm.currentCoins = 5000;
        int rockets = Gm.rocketPowerUpCount;
        Click("Canvas/Main/GumballButton");
        for (int i = 0; i < 300; i++)
        {
            Gm.CurrentGumballCost = 11;
            Buy();
        }
        // The three power-ups weigh the same, so the rocket, listed first, wins about a third of
        // the draws and not more.
        Assert.InRange(Gm.rocketPowerUpCount - rockets, 60, 135);
    }

    [Fact]
    public void ChoosingAnOutfitDressesBothCharactersAndSavesIt()
    {
        using var h = new Harness();
        Gm.unlockedCharacters[1].unlocked = true;
        Gm.unlockedCharacters[1].availableClothes[2].unlocked = true;
        Gm.notificationsManager.AddNewClothOnCharacterNotification(1, 2);
        Click("Canvas/Main/CustomizeButton");
        // Outfit k of character i is toggle 5k + i.
        Toggle locked = Resolve(Toggles + "[6]").GetComponent<Toggle>();
        Assert.False(locked.interactable);
        Assert.True(Resolve(Toggles + "[6]/Locked").activeSelf);
        Click(Toggles + "[6]");
        Assert.Equal(0, Gm.selectedCharacter);

        Assert.True(Resolve(Toggles + "[11]/Notification").activeSelf);
        // Toggle 11 is 5×2+1, outfit 2 of character 1, unlocked above and carrying a notification.
        // Selecting it dresses the player and the preview, saves both choices and clears the
        // notification.
        Click(Toggles + "[11]");
        Assert.Equal(1, Gm.selectedCharacter);
        Assert.Equal(2, Gm.selectedCloth);
        SkeletonAnimator player = Player.GetComponent<SkeletonAnimator>();
        Assert.Equal("outfit2", player.Skeleton.Skin);
        Assert.Same(Gm.characterSkeletonDataAssets[1].skeletonDataAsset, player.skeletonDataAsset);
        Assert.Equal("outfit2", Engine.FindAll<SkeletonAnimator>().Last().Skeleton.Skin);
        Assert.Equal(1, PlayerPrefs.GetInt(Application.productName + "_selectedChar"));
        Assert.Equal(2, PlayerPrefs.GetInt(Application.productName + "_selectedClothes"));
        Assert.Empty(Gm.notificationsManager.GetWrapper().notificationsList);
        Assert.False(Resolve(Toggles + "[11]/Notification").activeSelf);
        Assert.Contains(Engine.FindAll<AudioSource>(), a => a.name.StartsWith("Audio: AngelaHappy0"));
        // A locked outfit's preview is greyed to 0.3. The colours are compared as strings rather
        // than as floats.
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f).ToString(), Resolve(Toggles + "[6]/Preview").GetComponent<SkeletonGraphic>().color.ToString());

        // Built again, the list updates the new toggles.
        Gm.characterSelection.Init();
        Wait(0.1f);
        Gm.unlockedCharacters[2].availableClothes[0].unlocked = true;
        // Toggle 0 refreshes the rebuilt list, so toggle 2, which is outfit 0 of character 2 and
        // was just unlocked, becomes interactable.
        Click(Toggles + "[0]");
        Assert.True(Resolve(Toggles + "[2]").GetComponent<Toggle>().interactable);
    }

    [Fact]
    public void ChoosingABackgroundShowsItAndSavesIt()
    {
        using var h = new Harness();
        Gm.unlockedBackgrounds[2].unlocked = true;
        Gm.notificationsManager.AddNewBackgroundNotification(2);
        Click("Canvas/Main/CustomizeButton");
        Assert.True(Resolve(BackgroundToggles + "[2]/Notifications").activeSelf);
        // Background 1 is still locked, so clicking it leaves selection 0. Background 2 is
        // unlocked, so clicking it selects and saves it, shows its preview instead of background
        // 0's and clears its notification.
        Click(BackgroundToggles + "[1]");
        Assert.Equal(0, Gm.selectedBackground);
        Click(BackgroundToggles + "[2]");
        Assert.Equal(2, Gm.selectedBackground);
        Assert.Equal(2, PlayerPrefs.GetInt(Application.productName + "_selectedBackground"));
        Assert.True(GameObject.Find("BackgroundPreviews/Background2"));
        Assert.False(GameObject.Find("BackgroundPreviews/Background0"));
        Assert.False(Resolve(BackgroundToggles + "[2]/Notifications").activeSelf);

        // Built again, the list updates the new toggles.
        MonoSingleton<BackgroundSelection>.Instance.Init();
        Wait(0.1f);
        Gm.unlockedBackgrounds[1].unlocked = true;
        Click(BackgroundToggles + "[0]");
        Assert.True(Resolve(BackgroundToggles + "[1]").GetComponent<Toggle>().interactable);
    }

    [Fact]
    public void BadgesMatchTheirButtons()
    {
        using var h = new Harness();
        GameObject customize = Resolve("Canvas/Main/CustomizeButton/Badge");
        Assert.False(customize.activeSelf);
        Gm.notificationsManager.AddNewBackgroundNotification(1);
        // Removing a cloth notification that was never added leaves the background one, so the
        // customize badge stays lit.
        Gm.notificationsManager.RemoveNotificationAndSave(NotificationsManager.NotificationType.NewCloth, 4, 4);
        Assert.True(customize.activeSelf);
        Click("Canvas/Main/CustomizeButton");
        Assert.True(Resolve("Canvas/Customization/BackgroundsTab/Badge").activeSelf);
        Assert.False(Resolve("Canvas/Customization/CharactersTab/Badge").activeSelf);

        // A cloth badge lights only for its own character, and a saved list comes back.
        Gm.notificationsManager.AddNewClothOnCharacterNotification(0, 1);
        Gm.notificationsManager.RemoveNotificationAndSave(NotificationsManager.NotificationType.NewBackground, 1);
        Assert.True(Resolve("Canvas/Customization/CharactersTab/Badge").activeSelf);
        Assert.False(Resolve("Canvas/Customization/BackgroundsTab/Badge").activeSelf);
        // Only the cloth notification is left after the background one was removed, and it
        // survives the restart as a single entry that lights the badge again.
        h.Restart();
        Assert.Single(Gm.notificationsManager.GetWrapper().notificationsList);
        Assert.True(Resolve("Canvas/Main/CustomizeButton/Badge").activeSelf);
    }

    [Fact]
    public void ProgressIsSavedAndRestoredAtTheNextStart()
    {
        using var h = new Harness();
        // A current score of 7 is expected to come back as the high score after the restart. The
        // unlocks, power-up count, gumball price and background choice each go through their own
        // save call first.
        Gm.currentScore = 7;
        Gm.currentCoins = 44;
        Gm.unlockedCharacters[2].unlocked = true;
        Gm.unlockedCharacters[2].availableClothes[0].unlocked = true;
        Gm.unlockedCharacters[2].availableClothes[3].unlocked = true;
        Gm.SaveUnlockedCharacters();
        Gm.SaveClothesStatus(2);
        Gm.unlockedBackgrounds[1].unlocked = true;
        Gm.SaveBackgroundStatus();
        Gm.helmetPowerUpCount = 3;
        Gm.SaveAvailableRewards();
        Gm.CurrentGumballCost = 35;
        Gm.selectedBackground = 1;
        Gm.SaveSelectedBackground();
        int sessions = Gm.gameSessionsCounter;

        h.Restart();
        Assert.Equal(7, Gm.highScore);
        Assert.Equal("7", Gm.highScoreText.text);
        Assert.Equal(44, Gm.currentCoins);
        Assert.True(Gm.unlockedCharacters[2].unlocked);
        Assert.Equal(new[] { true, false, false, true, false }, Gm.unlockedCharacters[2].availableClothes.Select(c => c.unlocked));
        Assert.True(Gm.unlockedBackgrounds[1].unlocked);
        Assert.False(Gm.unlockedBackgrounds[2].unlocked);
        Assert.Equal(3, Gm.helmetPowerUpCount);
        Assert.Equal(35, Gm.CurrentGumballCost);
        Assert.Equal(1, Gm.selectedBackground);
        // Each start adds one to the session counter.
        Assert.Equal(sessions + 1, Gm.gameSessionsCounter);
    }

    [Fact]
    public void OutfitAndBackgroundStringsRoundTripAndShortOnesLeaveTheRestLocked()
    {
        using var h = new Harness();
        Gm.unlockedCharacters[3].unlocked = true;
        // A short list leaves the rest locked: "1,0,1," is filled out to five outfits, and every
        // entry ends with a comma.
        Gm.SetUnlockedClothesPerCharacterFromString(3, "1,0,1,");
        Assert.Equal("1,0,1,0,0,", Gm.GetClothesStatusString(3));
        // Character 4 was never unlocked, so it has no outfit string at all.
        Assert.Null(Gm.GetClothesStatusString(4));
        // Backgrounds work the same way: "0,1" comes back as three entries with the third locked.
        Gm.SetUnlockedBackgroundsFromString("0,1");
        Assert.Equal("0,1,0,", Gm.GetUnlockedBackgroundsString());
        Assert.False(Gm.GetClothesStatus("Ginger", 0));
    }

    [Fact]
    public void TheSettingsScreenShowsTheDeviceHashAndReturnsToTheGame()
    {
        using var h = new Harness();
        Click("Canvas/Main/SettingsButton");
        Wait(0.1f);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Resolve("Canvas/UdidText").GetComponent<Text>().text);
        h.ClearOutput();
        foreach (string button in new[] { "RateAppButton", "NativeSettingsButton", "BuyRemoveAdsButton", "RestorePurchasesButton", "ShowBannerButton", "HideBannerButton", "InterstitialButton", "FetchVideoButton", "ShowVideoButton", "LeaderboardButton" })
            Click("Canvas/" + button);
        // In the editor, each settings button leaves its own plugin line in the output. Showing a
        // video that was never fetched only prints the not-loaded message.
        foreach (string call in new[] { "EditorApplicationPlugin ShowRateThisAppIfPossible", "EditorApplicationPlugin ShowSettings", "EditorStorePlugin BuyRemoveAdsInAppPurchase", "EditorStorePlugin RestoreInAppPurchases", "EditorBannerPlugin Show", "EditorBannerPlugin Hide", "Rewarded video is not loaded. Skipping...", "EditorApplicationPlugin ShowLeaderboard YOUR_LEADERBOARD_ID" })
            Assert.Contains(call, h.Output);
        // Closing the settings screen returns to the main layer, and a new game can still be
        // started from there.
        Click("Canvas/CloseButton");
        Wait(0.1f);
        Assert.True(Shown(Layer.Main));
        Click("Canvas/Main/PlayButton");
        Assert.True(Shown(Layer.Ingame));
    }

    [Fact]
    public void TheShopShowsThePriceAndEnablesItsButton()
    {
        using var h = new Harness();
        Button button = Resolve("Canvas/Main/Shop/RemoveAdsPriceButton").GetComponent<Button>();
        // The price button stays disabled until a price is known. UpdateIapPrices fills in the
        // text and enables it, and the editor harness asks for prices at start.
        Assert.False(button.interactable);
        Gm.iapPrice = "€4.99";
        Gm.shopManager.UpdateIapPrices();
        Assert.Equal("€4.99", Resolve("Canvas/Main/Shop/PriceText").GetComponent<Text>().text);
        Assert.True(button.interactable);
        Assert.Contains("EditorApplicationPlugin RetrieveIapPrices", h.Output);
    }

    [Fact]
    public void TheGamesNativeCallsDoNothingInTheEditor()
    {
        using var h = new Harness();
        h.ClearOutput();
        foreach (string button in new[] { "LeaderboardButton", "FacebookButton", "ShowBannerButton", "HideBannerButton", "NativeSettingsButton", "RestorePurchasesButton" })
            Click("Canvas/Main/" + button);
        Gm.PurchaseIap();
        // None of the game's own native buttons, nor PurchaseIap, print a plugin line in the
        // editor.
        Assert.DoesNotContain("Plugin", h.Output);
    }
}
