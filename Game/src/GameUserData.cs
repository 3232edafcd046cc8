/*
 * Snapshots player progress from GameManager.instance into a flat serializable record, turns it
 * into JSON with JsonUtility, and applies such JSON back onto GameManager. The native interface
 * owned by Main holds that JSON: CreateUserDataJson builds it, CommitUserState hands it over,
 * SyncUserState asks the native side to sync, and ReadUserState returns what it stores. Each
 * native call does nothing, or returns null, in the editor or when Main has no native interface.
 * The key-value helpers chain building, committing and syncing in that order.
 */
using System;
using UnityEngine;
using Renrebex.Game;
using Renrebex.Sdk;

public static class GameUserData
{
    [Serializable]
    class UserData
    {
        [SerializeField]  public int hS;
        [SerializeField]  public int c = 30;
        [SerializeField]  public int l;
        [SerializeField]  public int rocketPowerupCounter;
        [SerializeField]  public int helmetPowerupCounter;
        [SerializeField]  public int doubleCoinsPowerupCounter;
        [SerializeField]  public int uckTom;
        [SerializeField]  public int uckAngela;
        [SerializeField]  public int uckBen;
        [SerializeField]  public int uckHank;
        [SerializeField]  public int uckGinger;
        [SerializeField]  public string uclTom = string.Empty; //unlocked Clothes
        [SerializeField]  public string uclAngela = string.Empty;
        [SerializeField]  public string uclBen = string.Empty;
        [SerializeField]  public string uclHank = string.Empty;
        [SerializeField]  public string uclGinger = string.Empty;
        [SerializeField]  public string ubk = string.Empty;  // unlocked Backgrounds

        /// <summary>
        /// Reads every value from GameManager.instance, so it must only run once that singleton
        /// exists. Characters map by fixed index 0 to 4, so unlockedCharacters needs at least five
        /// entries.
        /// </summary>
        public UserData()
        {
            hS = GameManager.instance.highScore;
            // l is always written as 0 here, whatever the game state.
            l = 0;
            c = GameManager.instance.currentCoins;

            rocketPowerupCounter = GameManager.instance.rocketPowerUpCount;
            helmetPowerupCounter = GameManager.instance.helmetPowerUpCount;
            doubleCoinsPowerupCounter = GameManager.instance.doubleCoinsPowerUpCount;

            uckTom = GameManager.instance.unlockedCharacters[0].unlocked ? 1 : 0;
            uckAngela = GameManager.instance.unlockedCharacters[1].unlocked ? 1 : 0;
            uckBen = GameManager.instance.unlockedCharacters[2].unlocked ? 1 : 0;
            uckHank = GameManager.instance.unlockedCharacters[3].unlocked ? 1 : 0;
            uckGinger = GameManager.instance.unlockedCharacters[4].unlocked ? 1 : 0;

            uclTom = GameManager.instance.GetClothesStatusString(0);
            // A null or empty result from GameManager is stored as an empty string, so the JSON
            // always holds a string for each character.
            uclTom = (uclTom != null && uclTom.Length > 0) ? uclTom : string.Empty;
            uclAngela = GameManager.instance.GetClothesStatusString(1);
            uclAngela = (uclAngela != null && uclAngela.Length > 0) ? uclAngela : string.Empty;
            uclBen = GameManager.instance.GetClothesStatusString(2);
            uclBen = (uclBen != null && uclBen.Length > 0) ? uclBen : string.Empty;
            uclHank = GameManager.instance.GetClothesStatusString(3);
            uclHank = (uclHank != null && uclHank.Length > 0) ? uclHank : string.Empty;
            uclGinger = GameManager.instance.GetClothesStatusString(4);
            uclGinger = (uclGinger != null && uclGinger.Length > 0) ? uclGinger : string.Empty;

            ubk = GameManager.instance.GetUnlockedBackgroundsString();
            ubk = (ubk != null && ubk.Length > 0) ? ubk : string.Empty;
        }
    }

    /// <summary>
    /// new UserData() pulls the current state through its constructor, so the JSON reflects
    /// GameManager at the moment of the call.
    /// </summary>
    public static string CreateUserDataJson()
    {
        UserData userData = new UserData();
        return JsonUtility.ToJson(userData);
    }

    /// <summary>
    /// Applies a saved snapshot onto GameManager; if JsonUtility yields null, it logs the input and
    /// changes nothing.
    /// </summary>
    public static void SetUserDataFromJson(string userDataJson)
    {
        UserData userData = JsonUtility.FromJson<UserData>(userDataJson);
        if (userData == null)
        {
            Debug.Log(">>> Data is null NOT Loaded: " + userDataJson);
            return;
        }

        GameManager.instance.highScore = userData.hS;

        // Coins are only ever raised: with 50 held and 30 saved, 50 stays; with 20 held, it
        // becomes 30. Every other value, the high score included, is overwritten.
        if (GameManager.instance.currentCoins < userData.c)
          GameManager.instance.currentCoins = userData.c;

        GameManager.instance.rocketPowerUpCount = userData.rocketPowerupCounter;
        GameManager.instance.helmetPowerUpCount = userData.helmetPowerupCounter;
        GameManager.instance.doubleCoinsPowerUpCount = userData.doubleCoinsPowerupCounter;

        // Only a stored 1 counts as unlocked; 0 or any other number locks the character.
        GameManager.instance.unlockedCharacters[0].unlocked = userData.uckTom == 1 ? true:false;
        GameManager.instance.unlockedCharacters[1].unlocked = userData.uckAngela == 1 ? true : false;
        GameManager.instance.unlockedCharacters[2].unlocked = userData.uckBen == 1 ? true : false;
        GameManager.instance.unlockedCharacters[3].unlocked = userData.uckHank == 1 ? true : false;
        GameManager.instance.unlockedCharacters[4].unlocked = userData.uckGinger == 1 ? true : false;

        GameManager.instance.SetUnlockedClothesPerCharacterFromString(0, userData.uclTom);
        GameManager.instance.SetUnlockedClothesPerCharacterFromString(1, userData.uclAngela);
        GameManager.instance.SetUnlockedClothesPerCharacterFromString(2, userData.uclBen);
        GameManager.instance.SetUnlockedClothesPerCharacterFromString(3, userData.uclHank);
        GameManager.instance.SetUnlockedClothesPerCharacterFromString(4, userData.uclGinger);

        GameManager.instance.SetUnlockedBackgroundsFromString(userData.ubk);
    }

    /// <summary>
    /// Returns null in the editor or without a native interface, so callers must handle a null
    /// result.
    /// </summary>
    public static string ReadUserState()
    {
        if (Application.isEditor || !Main.NativeInterface) {
            return null;
        }
        return Main.NativeInterface.Application.ReadUserState();
    }

    public static void CommitUserState(string jsonString)
    {
        if (Application.isEditor || !Main.NativeInterface) {
            return;
        }
        Main.NativeInterface.Application.CommitUserState(jsonString);
    }

    public static void SyncUserState()
    {
        if (Application.isEditor || !Main.NativeInterface) {
            return;
        }
        Main.NativeInterface.Application.SyncUserState();
    }

    #region Native function exposed in Drareria

    public static void OpenFacebookPage()
    {
        if (Application.isEditor || !Main.NativeInterface) {
            return;
        }
        Main.NativeInterface.Application.OpenFacebookPage();
    }

    #endregion

    #region KEY VALUE STORE functions

    /// <summary>
    /// Commits a fresh snapshot and then syncs; OnlyCommitUserData leaves the sync for a later
    /// OnlySyncUserData call.
    /// </summary>
    public static void CommitAndSyncUserData()
    {
        string json = CreateUserDataJson();
        CommitUserState(json);
        SyncUserState();
    }
    public static void OnlyCommitUserData()
    {
        string json = CreateUserDataJson();
        CommitUserState(json);
    }
    public static void OnlySyncUserData()
    {
        SyncUserState();
    }

    #endregion
}
