/*
 * Holds the player's progress (score, coins, power-up counts, unlocked characters, clothes and
 * backgrounds) and runs each round from reset to game over as one persistent scene object. Awake
 * keeps the first instance across scene loads and runs Init, which sets up sound and counters,
 * loads saved progress and resets round flags; Start then runs LateInit to set up the selection
 * screens and finish the splash bar. ResetGame starts a new or continued round,
 * ShowSecondChanceScreen picks between a second chance, a double-coins offer or game over, and
 * GameOverCoroutine clears the round, saves user data and shows ads. Progress is read from
 * PlayerPrefs in the editor or when there is no native interface, and otherwise from the
 * GameUserData JSON state. Unlock state moves as comma-separated '1'/'0' strings, one entry per
 * cloth or background, and most round logic acts on cakePiecesSpawner, _player and static flags on
 * PlayerJump, CakePiece and CameraFollowPlayer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TinyRoar.Framework;
using Renrebex.Game;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Renrebex.Sdk;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Init overwrites this at startup. It is true in the editor or without a native interface and
    /// false otherwise, so the inspector value is replaced.
    /// </summary>
    public bool usePlayerPrefs = false;
    /// <summary>
    /// Read from the "_gamestarted" key only on the native path. It is true from the second launch
    /// on and decides whether saved JSON user state is loaded.
    /// </summary>
    public bool gameStarted;

    [Header("PowerUps")]
    public int rocketPowerUpCount;
    public int helmetPowerUpCount;
    public int doubleCoinsPowerUpCount;

    [Header("Rewards")]
    public Text gumballPriceText;

    [Header("Others")]
    public GameData gameData;

    public NotificationsManager notificationsManager;
    public CharacterSelection characterSelection;

    public GameObject removeAdsIAPButtonObj;
    public GameObject removeAdsIAPButtonObjGameOverScreen;

    /// <summary>
    /// Found by the "Player" tag in Init, so the scene must hold a tagged object with PlayerJump
    /// when Init runs, or the lookup throws.
    /// </summary>
    PlayerJump _player;

    public Camera mainCamera;

    /// <summary>
    /// Loaded in Init and raised by one on each game over. GameOverCoroutine syncs user data when
    /// it is a multiple of 15 (checked before the increment) and asks for a rating when it is a
    /// multiple of 10 (checked after).
    /// </summary>
    public int currentGameOverCounter;
    /// <summary>
    /// Raised and saved once per Init, which runs only for the instance that survives Awake.
    /// </summary>
    public int gameSessionsCounter;

    public SkeletonData[] characterSkeletonDataAssets;

    [HideInInspector]
    public int selectedCharacter;
    [HideInInspector]
    public int selectedCloth;
    [HideInInspector]
    public int selectedBackground;

    private int _currentScore;
    /// <summary>
    /// Snapshot of highScore taken in ResetGame. GameOverCoroutine compares it with highScore to
    /// choose the new-highscore animation and to submit the score.
    /// </summary>
    private int lastHighScore;
    public Button PauseButton;

    /// <summary>
    /// Cleared on a new game before the highscore-line block, which sets it again only when
    /// highScore &gt; 0. A continue sets it to true so the line is not moved.
    /// </summary>
    public bool highscoreLinePositioned;

    public int highScore;

    public TextMeshProUGUI highScoreText;
    public TextMeshProUGUI scoreText;

    public Text coinsText;

    public TextMeshProUGUI coinsRewardLayer;

    public Text coinsPerRoundText;

    /// <summary>
    /// Coins earned in the current round. It is zeroed on a new game, and when above 0
    /// ShowSecondChanceScreen offers the double-coins layer.
    /// </summary>
    int _currentCoinsPerRound;

    public bool stackPiecesWillFlyOver;

    public GameObject coinPrefab;

    public CakePiecesSpawner cakePiecesSpawner;
    public Button[] bonusButtons;
    [SerializeField]
    private Animator ingameAnimator;

    [Header("SDK Values")]
    public const string leaderboardIdAndroid = "YOUR_ANDROID_LEADERBOARD_ID";
    public const string leaderboardIdIOS = "YOUR_IOS_LEADERBOARD_ID";

    public bool showRemoveAdsIAPButton;

    [Header("Testing values")]
    public bool editorMusicEnabled;
    public bool editorSoundEnabled;

    /// <summary>
    /// Set by the first Awake. Later copies destroy themselves, so every other script reaches this
    /// one object through it.
    /// </summary>
    static public GameManager instance = null;

    /// <summary>
    /// Set when GameOverCoroutine starts and cleared only on a new game, so ResetGame(true) after a
    /// game over returns at once.
    /// </summary>
    bool gameOver;

    /// <summary>
    /// Time.time of the last sound-settings poll in Update.
    /// </summary>
    public float lastMusicAndSfxUpdated;

    public ShopManager shopManager;

    /// <summary>
    /// True at the start of each new game. ShowSecondChanceScreen shows the second-chance layer
    /// only while it is true; otherwise it goes to double coins or game over.
    /// </summary>
    public bool secondChanceAvailable = true;

    [Header("Characters")]
    public List<Character> unlockedCharacters = new List<Character>();

    [Header("Backgrounds")]
    public List<Background> unlockedBackgrounds = new List<Background>();

    /// <summary>
    /// Used when no "GumballPrice" key is saved yet; Init loads the saved price through
    /// CurrentGumballCost.
    /// </summary>
    public int startingGumballCost = 10;
    public int maxGumballCost = 250;
    [HideInInspector]
    int currentGumballCost = 10;
    /// <summary>
    /// Setting the price caps it at maxGumballCost, updates gumballPriceText and saves
    /// "GumballPrice" whatever usePlayerPrefs is. Example: setting 260 with the max at 250 stores,
    /// shows and saves 250. gumballPriceText must be assigned before the first set.
    /// </summary>
    public int CurrentGumballCost
    {
        get
        {
            return currentGumballCost;
        }
        set
        {
            currentGumballCost = Mathf.Min(value, maxGumballCost);
            gumballPriceText.text = currentGumballCost.ToString();
            PlayerPrefs.SetInt("GumballPrice", currentGumballCost);
        }
    }
    public int additionalGumballCost = 5;

    /// <summary>
    /// Chosen before a round and used up by OnCountdownOver, which starts the super jump once and
    /// clears the flag. Init and ResetGame also clear it.
    /// </summary>
    public bool rocketPowerUpSelected { get; set; }
    /// <summary>
    /// Along with doubleCoins, tells ShowRewardedVideo's editor path which reward to grant. Both
    /// are cleared in Init and ResetGame.
    /// </summary>
    public bool secondChance { get; set; }
    /// <summary>
    /// On iPhone, GameOverCoroutine waits while this is true before it shows an interstitial.
    /// </summary>
    public bool doubleCoins { get; set; }

    public int LastHighScore { get => lastHighScore; }

    /// <summary>
    /// Setting the score updates scoreText and, if the value beats highScore, raises highScore and
    /// its text. It finds both texts by object name if they are unassigned. Example: highScore 12,
    /// set 13 gives highScore 13; set 0 leaves highScore alone. The high score is saved only when
    /// usePlayerPrefs is true.
    /// </summary>
    public int currentScore
    {
        get { return _currentScore; }
        set
        {
            if (!scoreText)
            {
                scoreText = GameObject.Find("ScoreText").GetComponent<TextMeshProUGUI>();
            }

            if (!highScoreText)
            {
                highScoreText = GameObject.Find("HighScoreText").GetComponent<TextMeshProUGUI>();
            }

            _currentScore = value;
            scoreText.text = value + "";
            if (highScore < value)
            {
                highScoreText.text = value + "";
                highScore = value;

                if (usePlayerPrefs)
                    PlayerPrefs.SetInt(Application.productName + "_HighScore", highScore);
            }
        }
    }

    public List<Reward> availableRewards = new List<Reward>();
    public float powerUpRewardProbability = 0.5f;
    public float clothesRewardProbability = 0.3f;
    public float backgroundsRewardProbability = 0.2f;
    public float characterProbability = 0.1f;
    [HideInInspector]
    public bool showMainMenu = true;

    /// <summary>
    /// Set when power-up id 2 is used and cleared in ResetGame.
    /// </summary>
    public bool doubleCoinsEnabled { get; set; }

    /// <summary>
    /// Set back to 1 at every ResetGame.
    /// </summary>
    public int currentDifficulty = 1;
    /// <summary>
    /// The start value of 30 matches the default Init uses when no coins are saved.
    /// </summary>
    int _currentCoins = 30;

    /// <summary>
    /// Every set refreshes coinsText, looked up by name when unassigned, and saves the value when
    /// usePlayerPrefs is true. Increments such as += therefore also save.
    /// </summary>
    public int currentCoins
    {
        get { return _currentCoins; }
        set
        {
            _currentCoins = value;
            if (!coinsText)
            {
                coinsText = GameObject.Find("CoinsText").GetComponent<Text>();
            }

            coinsText.text = value + "";
            if (usePlayerPrefs)
                PlayerPrefs.SetInt(Application.productName + "_Coins", value);
        }
    }

    /// <summary>
    /// Unlike the score and coin setters this does no lookup; the text is updated only when
    /// coinsPerRoundText is assigned, but the value is always stored.
    /// </summary>
    public int currentCoinsPerRound
    {
        get { return _currentCoinsPerRound; }
        set
        {
            _currentCoinsPerRound = value;
            if (coinsPerRoundText)
            {
                coinsPerRoundText.text = value + "";
            }
        }
    }

    [Header("Prices")]
    public string iapPrice = "€2.99";

    /// <summary>
    /// A duplicate destroys itself and returns before DontDestroyOnLoad and Init, so only the first
    /// instance persists and loads data.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        Init();
    }

    void Start()
    {
        LateInit();
    }

    /// <summary>
    /// Polls the platform sound settings outside gameplay, at most once every 5 seconds of game
    /// time, and only when a native interface exists. Example: last poll at 10.0 means the next
    /// comes on the first frame after 15.0.
    /// </summary>
    void Update()
    {
        if (Singleton<Events>.Instance.GameplayStatus == GameplayStatus.Game || !Main.NativeInterface)
        {
            return;
        }
        if (Time.time > lastMusicAndSfxUpdated + 5f)
        {
            UpdateMusicAndSfxStatus();
            lastMusicAndSfxUpdated = Time.time;
        }
    }

    /// <summary>
    /// Order matters here. Sound is muted first and then set from the platform settings, and the
    /// session counter is bumped and saved. usePlayerPrefs must be decided before progress loads,
    /// and round flags must be cleared before the player lookup. InitGameData then runs,
    /// highScoreText is updated (it must be assigned in the inspector, since this line does no
    /// lookup), and the gumball price is applied last.
    /// </summary>
    void Init()
    {
        //Set default mute settings
        MonoSingleton<SoundManager>.Instance.EnableDisableSound(SoundManager.SoundType.Music, false);
        MonoSingleton<SoundManager>.Instance.EnableDisableSound(SoundManager.SoundType.Soundeffect, false);

        UpdateMusicAndSfxStatus();

        Singleton<Events>.Instance.GameplayStatus = GameplayStatus.Menu;
        gameSessionsCounter = PlayerPrefs.GetInt(Application.productName + "_GameSessionsCounter", 0);
        gameSessionsCounter++;
        PlayerPrefs.SetInt(Application.productName + "_GameSessionsCounter", gameSessionsCounter);
        // The game-over counter is read and written back unchanged here; only GameOverCoroutine
        // raises it.
        currentGameOverCounter = PlayerPrefs.GetInt(Application.productName + "_GameOverCounter", 0);
        PlayerPrefs.SetInt(Application.productName + "_GameOverCounter", currentGameOverCounter);

        GameUserData.SyncUserState();

        if (Application.isEditor || !Main.NativeInterface)
        {
            usePlayerPrefs = true;
        }
        else
            usePlayerPrefs = false;

        if (usePlayerPrefs)
        {
            highScore = PlayerPrefs.GetInt(Application.productName + "_HighScore", 0);
            // Going through the currentCoins setter also refreshes coinsText and writes the loaded
            // value back.
            currentCoins = PlayerPrefs.GetInt(Application.productName + "_Coins", 30);
        }


        secondChance = false;
        doubleCoins = false;
        rocketPowerUpSelected = false;
        CakePiece.pushed = false;
        PlayerJump.jumping = false;

        _player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerJump>();

        // The remove-ads button stays visible unless the "_IAP" key holds 1.
        showRemoveAdsIAPButton = PlayerPrefs.GetInt(Application.productName + "_IAP", 0) == 1 ? false : true;

        InitGameData();

        highScoreText.text = highScore.ToString();

        instance.notificationsManager.LoadNotificationFromJson();

        // Resets the time scale to normal speed in case it was changed.
        Time.timeScale = 1;
        // play bg music
        if (MonoSingleton<SoundManager>.Instance.AllowMusic)
        {
            MonoSingleton<SoundManager>.Instance.Play("BGMMain", SoundManager.SoundType.Music, true, 1f, 0f, 0f);
        }

        if (Main.NativeInterface)
        {
            Main.NativeInterface.Video.FetchRewardedVideo();
        }

        CurrentGumballCost = PlayerPrefs.GetInt("GumballPrice", startingGumballCost);
    }

    /// <summary>
    /// Runs from Start, after every Awake and Init in the scene, so the selection screens see the
    /// loaded unlock and selection data.
    /// </summary>
    void LateInit()
    {
        characterSelection.Init();
        MonoSingleton<BackgroundSelection>.Instance.Init();
        StartCoroutine(LoadingBarFill());
    }

    /// <summary>
    /// Drives the splash progress from 70 to 100 over LoadingTime (0.3). Example: Timer 0.03 gives
    /// progress 0.1 and a bar value of 73.
    /// </summary>
    IEnumerator LoadingBarFill()
    {
        float LoadingTime = 0.3f;

        // Timer is the class field, not a local, so a second run of this coroutine continues from
        // where the first stopped. If Timer is already at 0.3 or more, the loop is skipped and the
        // splash is hidden at once.
        while (Timer < LoadingTime)
        {
            Timer += Time.deltaTime;

            float progress = Timer / LoadingTime;

            NativeInterface.SplashScreen.SetProgress(70 + (int)(Mathf.Clamp(progress, 0, 1) * 30f));

            yield return null;
        }

        // The loop ends only once Timer reaches LoadingTime, so this branch is taken whenever the
        // loop finishes.
        if (Timer >= LoadingTime)
        {
            NativeInterface.SplashScreen.Hide();
        }

        yield return null;
    }

    /// <summary>
    /// On the PlayerPrefs path it reads unlocks and power-up counts from separate keys. On the
    /// native path it loads the JSON user state only from the second launch on, then marks the game
    /// as started. The default unlocks are applied after loading, so saved data can never lock the
    /// first character, its first cloth or the first background. Saved selections are read last.
    /// </summary>
    public void InitGameData()
    {
        if (usePlayerPrefs)
        {
            // This stuff is used ONLY for the editor.
            GetUnlockedCharacters();
            GetUnlockedBackgrounds();
            GetAvailableRewards();

        }
        else
        {
            Debug.Log(">>> Init Game Data...");

            gameStarted = PlayerPrefs.GetInt(Application.productName + "_gamestarted") == 1 ? true : false;

            if (gameStarted)
            {
                string json = GameUserData.ReadUserState();
                GameUserData.SetUserDataFromJson(json);
            }

            PlayerPrefs.SetInt(Application.productName + "_gamestarted", 1);
        }

        DefaultUnlockedCharacters();
        DefaultUnlockedBackgrounds();

        GetSelectedCharacter();
        GetSelectedClothes();
        GetSelectedBackground();
    }

    /// <summary>
    /// Needs at least one character with at least one cloth; index 0 is the starting character.
    /// </summary>
    void DefaultUnlockedCharacters()
    {
        unlockedCharacters[0].unlocked = true;
        unlockedCharacters[0].availableClothes[0].unlocked = true;
    }

    /// <summary>
    /// Needs at least one background in the list.
    /// </summary>
    void DefaultUnlockedBackgrounds()
    {
        unlockedBackgrounds[0].unlocked = true;
    }

    void GetSelectedCharacter()
    {
        selectedCharacter = PlayerPrefs.GetInt(Application.productName + "_selectedChar", 0);
    }

    void GetSelectedClothes()
    {
        selectedCloth = PlayerPrefs.GetInt(Application.productName + "_selectedClothes", 0);
    }

    public void SaveSelectedCharacterAndClothes()
    {
        PlayerPrefs.SetInt(Application.productName + "_selectedChar", selectedCharacter);
        PlayerPrefs.SetInt(Application.productName + "_selectedClothes", selectedCloth);
    }

    /// <summary>
    /// Each character is unlocked when its "&lt;name&gt;Char" key holds a value above 0, and its
    /// clothes are reloaded right after. Nothing happens unless usePlayerPrefs is true.
    /// </summary>
    public void GetUnlockedCharacters()
    {
        if (!usePlayerPrefs)
            return;

        for (int i = 0; i < unlockedCharacters.Count; i++)
        {
            unlockedCharacters[i].unlocked = PlayerPrefs.GetInt(Application.productName + "_" + unlockedCharacters[i].name + "Char", 0) > 0 ? true : false;
            GetUnlockedClothesPerCharacter(i);
        }
    }

    public void SaveUnlockedCharacters()
    {
        if (!usePlayerPrefs)
            return;

        for (int i = 0; i < unlockedCharacters.Count; i++)
        {
            PlayerPrefs.SetInt(Application.productName + "_" + unlockedCharacters[i].name + "Char", unlockedCharacters[i].unlocked == true ? 1 : 0);
        }
    }

    /// <summary>
    /// Parses each character's saved cloth string; entry j unlocks cloth j only if it is exactly
    /// "1". Example: "1,0," with three clothes splits into "1", "0", "" and gives unlocked, locked,
    /// locked. A missing key gives an empty string, which locks every cloth.
    /// </summary>
    public void GetUnlockedClothes()
    {
        if (!usePlayerPrefs) return;
        for (int i = 0; i < unlockedCharacters.Count; i++)
        {
            string clothString = PlayerPrefs.GetString(Application.productName + "_" + unlockedCharacters[i].name + "_Clothes", string.Empty);
            string[] clothes = clothString.Split(',');
            for (int j = 0; j < unlockedCharacters[i].availableClothes.Count; j++)
            {
                unlockedCharacters[i].availableClothes[j].unlocked = j < clothes.Length && clothes[j].Equals("1");
            }
        }
    }

    /// <summary>
    /// Same parsing as GetUnlockedClothes for one character, but without the usePlayerPrefs check.
    /// characterId must be a valid index into unlockedCharacters.
    /// </summary>
    public void GetUnlockedClothesPerCharacter(int characterId)
    {
        string clothString = PlayerPrefs.GetString(Application.productName + "_" + unlockedCharacters[characterId].name + "_Clothes", string.Empty);
        string[] clothes = clothString.Split(',');
        for (int j = 0; j < unlockedCharacters[characterId].availableClothes.Count; j++)
        {
            bool status = false;
            if (clothes.Length <= j)
            {
                status = false;
            }
            else
            {
                status = clothes[j].Equals("1") ? true : false;
            }

            unlockedCharacters[characterId].availableClothes[j].unlocked = status;
        }
    }

    /// <summary>
    /// Applies a cloth string from another source (such as GetClothesStatusString's output) with
    /// the same rules: entries past the end of the string, or not "1", lock the cloth.
    /// </summary>
    public void SetUnlockedClothesPerCharacterFromString(int characterId, string clothesString)
    {
        string[] clothes = clothesString.Split(',');
        for (int j = 0; j < unlockedCharacters[characterId].availableClothes.Count; j++)
        {
            bool status = false;
            if (clothes.Length <= j)
            {
                status = false;
            }
            else
            {
                status = clothes[j].Equals("1") ? true : false;
            }

            unlockedCharacters[characterId].availableClothes[j].unlocked = status;
        }
    }

    /// <summary>
    /// Returns false for an unknown name or a locked character, whatever its cloth flag says. For
    /// an unlocked character, clothId must be within that character's availableClothes.
    /// </summary>
    public bool GetClothesStatus(string characterName, int clothId)
    {
        for (int i = 0; i < unlockedCharacters.Count; i++)
        {
            if (unlockedCharacters[i].name.Equals(characterName))
            {
                if (!unlockedCharacters[i].unlocked) return false;
                return unlockedCharacters[i].availableClothes[clothId].unlocked;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes the cloth string only for the given id and only if that character is unlocked.
    /// Example: clothes unlocked, locked, unlocked are saved as "1,0,1,". The readers look only at
    /// the first count entries, so the final empty entry is never read.
    /// </summary>
    public void SaveClothesStatus(int characterId)
    {
        if (!usePlayerPrefs)
            return;

        for (int i = 0; i < unlockedCharacters.Count; i++)
        {
            if (i == characterId && unlockedCharacters[i].unlocked)
            {
                string clothesString = string.Empty;
                for (int j = 0; j < unlockedCharacters[i].availableClothes.Count; j++)
                {
                    clothesString = clothesString + (unlockedCharacters[i].availableClothes[j].unlocked ? "1" : "0") + ",";
                }
                clothesString.Trim(new char[] { ',' });
                PlayerPrefs.SetString(Application.productName + "_" + unlockedCharacters[i].name + "_Clothes", clothesString);
            }

        }
    }

    /// <summary>
    /// Builds the same string as SaveClothesStatus without saving it. It returns null when the id
    /// is out of range or the character is locked, so callers must handle null.
    /// </summary>
    public string GetClothesStatusString(int characterId)
    {
        for (int i = 0; i < unlockedCharacters.Count; i++)
        {
            if (i == characterId && unlockedCharacters[i].unlocked)
            {
                string clothesString = string.Empty;
                for (int j = 0; j < unlockedCharacters[i].availableClothes.Count; j++)
                {
                    clothesString = clothesString + (unlockedCharacters[i].availableClothes[j].unlocked ? "1" : "0") + ",";
                }
                clothesString.Trim(new char[] { ',' });
                return clothesString;
            }
        }

        return null;
    }

    /// <summary>
    /// Backgrounds use one shared key holding one entry per list index. Example: saved "1,1," with
    /// three backgrounds unlocks the first two and locks the third.
    /// </summary>
    public void GetUnlockedBackgrounds()
    {
        if (!usePlayerPrefs)
            return;

        string backgroundsString = PlayerPrefs.GetString(Application.productName + "_Backgrounds", string.Empty);
        string[] backgrounds = backgroundsString.Split(',');
        for (int i = 0; i < unlockedBackgrounds.Count; i++)
        {
            bool status = false;
            if (backgrounds.Length <= i)
            {
                status = false;
            }
            else
            {
                status = backgrounds[i].Equals("1") ? true : false;
            }
            unlockedBackgrounds[i].unlocked = status;
        }
    }

    /// <summary>
    /// Applies a background string from another source with the same rules as
    /// GetUnlockedBackgrounds, without touching PlayerPrefs.
    /// </summary>
    public void SetUnlockedBackgroundsFromString(string backgroundsString)
    {

        string[] backgrounds = backgroundsString.Split(',');
        for (int i = 0; i < unlockedBackgrounds.Count; i++)
        {
            bool status = false;
            if (backgrounds.Length <= i)
            {
                status = false;
            }
            else
            {
                status = backgrounds[i].Equals("1") ? true : false;
            }

            unlockedBackgrounds[i].unlocked = status;
        }
    }

    /// <summary>
    /// Output matches what SaveBackgroundStatus stores, so it can be fed to
    /// SetUnlockedBackgroundsFromString.
    /// </summary>
    public string GetUnlockedBackgroundsString()
    {
        string backgroundsString = string.Empty;
        for (int i = 0; i < unlockedBackgrounds.Count; i++)
        {
            backgroundsString = backgroundsString + (unlockedBackgrounds[i].unlocked == true ? "1" : "0") + ",";
        }
        backgroundsString.Trim(new char[] { ',' });
        return backgroundsString;
    }

    public void SaveBackgroundStatus()
    {
        if (!usePlayerPrefs)
            return;

        string backgroundsString = string.Empty;
        for (int i = 0; i < unlockedBackgrounds.Count; i++)
        {
            backgroundsString = backgroundsString + (unlockedBackgrounds[i].unlocked == true ? "1" : "0") + ",";
        }
        backgroundsString.Trim(new char[] { ',' });

        PlayerPrefs.SetString(Application.productName + "_Backgrounds", backgroundsString);
    }

    void GetSelectedBackground()
    {
        selectedBackground = PlayerPrefs.GetInt(Application.productName + "_selectedBackground", 0);
    }

    public void SaveSelectedBackground()
    {
        PlayerPrefs.SetInt(Application.productName + "_selectedBackground", selectedBackground);
    }

    /// <summary>
    /// Loads the three power-up counts, each 0 when unsaved, and only when usePlayerPrefs is true.
    /// </summary>
    void GetAvailableRewards()
    {
        if (!usePlayerPrefs)
            return;

        rocketPowerUpCount = PlayerPrefs.GetInt(Application.productName + "_PowerUpOne", 0);
        helmetPowerUpCount = PlayerPrefs.GetInt(Application.productName + "_PowerUpTwo", 0);
        doubleCoinsPowerUpCount = PlayerPrefs.GetInt(Application.productName + "_PowerUpThree", 0);
    }


    public void SaveAvailableRewards()
    {
        if (!usePlayerPrefs)
            return;

        PlayerPrefs.SetInt(Application.productName + "_PowerUpOne", rocketPowerUpCount);
        PlayerPrefs.SetInt(Application.productName + "_PowerUpTwo", helmetPowerUpCount);
        PlayerPrefs.SetInt(Application.productName + "_PowerUpThree", doubleCoinsPowerUpCount);
    }

    /// <summary>
    /// Switching to Menu also lets Update resume its sound-settings polling.
    /// </summary>
    public void PauseGame()
    {
        Singleton<Events>.Instance.GameplayStatus = GameplayStatus.Menu;
    }

    /// <summary>
    /// Turns spawning back on; ResetGame turns it off, so spawning resumes through here.
    /// </summary>
    public void UnPauseGame()
    {
        Singleton<Events>.Instance.GameplayStatus = GameplayStatus.Game;
        cakePiecesSpawner.spawn = true;
    }

    public void StartGame()
    {
        Singleton<Events>.Instance.GameplayStatus = GameplayStatus.Game;
    }

    /// <summary>
    /// Starts a round: a new game when continueGame is false, or a continue after a second chance.
    /// Both paths set gameplay status, clear power-up flags, stop and reset the spawner, reposition
    /// the player and camera, and show only the in-game layer. A new game zeroes score and coins
    /// per round, places the highscore line, refreshes the power-up buttons and clears every cake.
    /// A continue keeps the fixed cakes and plays a countdown, after which OnCountdownOver applies
    /// a chosen rocket.
    /// </summary>
    public void ResetGame(bool continueGame = false)
    {
        if (gameOver && continueGame)
        {
            print("reset called twice");
            return;
        }

        print(continueGame ? "CONTINUE GAME" : "NEW GAME");

        // Power-up buttons are shown only on a new game and hidden on a continue.
        foreach (Button button in bonusButtons)
        {
            button.gameObject.SetActive(!continueGame);
        }

        PauseButton.interactable = true;
        mainCamera.GetComponent<CameraFollowPlayer>().ZoomIn(false);

        lastHighScore = highScore;

        currentDifficulty = 1;

        StartGame();

        doubleCoinsEnabled = false;
        rocketPowerUpSelected = false;
        secondChance = false;
        doubleCoins = false;

        cakePiecesSpawner.spawn = false;
        cakePiecesSpawner.lastSpawnedCakePieceObj = null;
        cakePiecesSpawner.ResetSpawner();


        // play bg music
        if (MonoSingleton<SoundManager>.Instance.AllowMusic)
        {
            // Music restarts only when the SoundManager has no "Audio: BGMMain" child, so a track
            // that is still playing is not started twice.
            Transform bgmMain = MonoSingleton<SoundManager>.Instance.transform.Find("Audio: BGMMain");
            if (!bgmMain)
            {
                MonoSingleton<SoundManager>.Instance.Play("BGMMain", SoundManager.SoundType.Music, true, 1f, 0f, 0f);
                MonoSingleton<SoundManager>.Instance.RestoreSounds();
            }
        }

        if (!continueGame)
        {
            currentScore = 0;
            currentCoinsPerRound = 0;
            // has to be before DestroyAllMovingCakes
            highscoreLinePositioned = false;

            gameOver = false;
            secondChanceAvailable = true;

            cakePiecesSpawner.cakesSpawned.Clear();
            cakePiecesSpawner.currentSequenceDirection = 0;

            #region HighScoreLine

            // Example: with highScore 20 the line is placed at GetCakeYPos(20, -2.1f), and its
            // animator is reset so the ribbon can play again when passed. With highScore 0 no line
            // is placed.
            if (!instance.highscoreLinePositioned && highScore > 0)
            {
                float yPos = -2.1f;

                instance.highscoreLinePositioned = true;
                cakePiecesSpawner.highScoreLineObj.transform.position = new Vector3(0f, cakePiecesSpawner.GetCakeYPos(highScore, yPos), 0f);
                cakePiecesSpawner.highScoreLineObj.GetComponent<Animator>().ResetTrigger("Ribbon");
                cakePiecesSpawner.highScoreLineObj.GetComponent<Animator>().ResetTrigger("Reset");
                cakePiecesSpawner.highScoreLineObj.GetComponent<Animator>().SetTrigger("Reset");
                RibbonAnimate.animate = true;
            }

            #endregion HighScoreLine

            UpdatePowerUpButtons();
            DestroyAllMovingCakes();
            DestroyAllPowerUps();
            DestroyAllFixedCakes();

        }
        else
        {
            ingameAnimator.Play("Countdown");
            // Kept cakes are marked as not at their destination again before play resumes.
            for (int i = 0; i < cakePiecesSpawner.fixedCakesContainer.childCount; i++)
            {
                CakePiece cakePieceScript = cakePiecesSpawner.fixedCakesContainer.GetChild(i).GetComponent<CakePiece>();
                cakePieceScript.reachedDestination = false;
            }
            highscoreLinePositioned = true;

            DestroyAllMovingCakes();
            DestroyAllPowerUps();
        }

        #region ReplacePlayer

        //reset fixedCake position
        if (continueGame && cakePiecesSpawner.fixedCakesContainer.childCount > 0)
        {
            //place to the last cake
            Transform lastFixedCake = cakePiecesSpawner.fixedCakesContainer.GetChild(cakePiecesSpawner.fixedCakesContainer.childCount - 1);

            // Starts from the last child and keeps whichever fixed cake sits highest in y, since
            // child order need not follow height.
            for (int i = 0; i < cakePiecesSpawner.fixedCakesContainer.childCount; i++)
            {
                Transform child = cakePiecesSpawner.fixedCakesContainer.GetChild(i);
                if (child.position.y > lastFixedCake.position.y)
                {
                    lastFixedCake = child;
                }
            }

            // Puts the player two gaps above the top cake's upper edge. Example: cake y 4, height
            // 1, gap 0.5 gives player y 4 + 1 + 0.5 + 0.5 = 6, and lastPosition 6.25 just below.
            _player.transform.position =
                new Vector3(
                    0,
                    lastFixedCake.position.y + cakePiecesSpawner.GetCakeHeight(lastFixedCake.gameObject) + cakePiecesSpawner.spaceBetweenCakePieces,
                    _player.startPosition.z) +
                    new Vector3(0, cakePiecesSpawner.spaceBetweenCakePieces, 0);

            cakePiecesSpawner.lastPosition = _player.transform.position + new Vector3(0, cakePiecesSpawner.spaceBetweenCakePieces * 0.5f, 0);
        }
        else
        {
            // Also taken for a continue when no fixed cakes remain, so the player restarts from
            // the start position.
            cakePiecesSpawner.spawnedCounter = 0;
            DestroyAllFixedCakes();

            _player.transform.position = new Vector3(0, _player.startPosition.y, _player.startPosition.z);
            cakePiecesSpawner.lastPosition = new Vector3(0, _player.startPosition.y, _player.startPosition.z) + new Vector3(0, cakePiecesSpawner.spaceBetweenCakePieces * 0.5f, 0);
        }

        ResetPlayer();

        #endregion ReplacePlayer

        mainCamera.GetComponent<CameraFollowPlayer>().ResetCameraPosition();

        CameraFollowPlayer.follow = true;
        MonoSingleton<UIManager>.Instance.Switch(Layer.GameOver, UIAction.Hide, -1);
        MonoSingleton<UIManager>.Instance.Switch(Layer.SecondChance, UIAction.Hide, -1);
        MonoSingleton<UIManager>.Instance.Switch(Layer.Pause, UIAction.Hide, -1);
        MonoSingleton<UIManager>.Instance.Switch(Layer.Ingame, UIAction.Show, -1);
    }

    /// <summary>
    /// Undoes the game-over state, where GameOverCoroutine sets gravity to 0, so the player falls
    /// and can stand again. It also allows only vertical motion, clears the jump and push flags and
    /// returns the animator to idle.
    /// </summary>
    private void ResetPlayer()
    {
        _player.SetMirrored(false);
        Rigidbody2D playerBody = _player.GetComponent<Rigidbody2D>();
        playerBody.gravityScale = 1;
        playerBody.constraints = RigidbodyConstraints2D.FreezePositionX;
        playerBody.freezeRotation = true;
        playerBody.drag = 0;
        playerBody.velocity = Vector2.zero;
        PlayerJump.grounded = true;
        PlayerJump.jumping = false;
        _player.pushed = false;
        CakePiece.pushed = false;
        _player.GetComponent<Collider2D>().isTrigger = false;
        _player.DisableEffects();
        Animator playerAnimator = _player.GetComponent<Animator>();
        playerAnimator.Play("PlayerIdle");
        playerAnimator.SetBool("StaggerLeft", false);
        playerAnimator.SetBool("StaggerRight", false);
    }

    /// <summary>
    /// Returns true only when the matching count is above 0; None and any other value give false.
    /// </summary>
    public bool IsPowerUpAvailable(PowerUps powerUpType)
    {
        switch (powerUpType)
        {
            case PowerUps.SuperJump:
                return rocketPowerUpCount > 0 ? true : false;
            case PowerUps.Invincibility:
                return helmetPowerUpCount > 0 ? true : false;
            case PowerUps.DoubleCoins:
                return doubleCoinsPowerUpCount > 0 ? true : false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Ids 0, 1 and 2 lower the rocket, helmet and double-coins counts; other ids change nothing.
    /// Only the button texts are refreshed, not their interactable state, and the counts are saved
    /// when usePlayerPrefs is true.
    /// </summary>
    public void DecreasePowerUp(int powerUpId)
    {
        switch (powerUpId)
        {
            case 0:
                rocketPowerUpCount--;
                break;
            case 1:
                helmetPowerUpCount--;
                break;
            case 2:
                doubleCoinsPowerUpCount--;
                break;
            default:
                break;
        }

        UpdatePowerUpButtons(true);
        SaveAvailableRewards();
    }

    /// <summary>
    /// The count is lowered and saved before the effect is applied. Rocket only marks the super
    /// jump for OnCountdownOver, helmet sets invincibility at once and double coins sets
    /// doubleCoinsEnabled.
    /// </summary>
    public void UsePowerUp(int powerUpId)
    {
        DecreasePowerUp(powerUpId);

        switch (powerUpId)
        {
            case 0:
                rocketPowerUpSelected = true;
                break;
            case 1:
                _player.SetInvincibility(true, false, CakePiece.Direction.right);
                break;
            case 2:
                doubleCoinsEnabled = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Slot i maps to power-up i and must have a child named "Text" showing its count. A full
    /// refresh enables a button only while its count is above 0; slots past 2 map to None and are
    /// disabled. With updateOnlyText, each button keeps its current interactable state.
    /// </summary>
    private void UpdatePowerUpButtons(bool updateOnlyText = false)
    {
        for (int i = 0; i < bonusButtons.Length; i++)
        {
            PowerUps powerUpType = PowerUps.None;
            switch (i)
            {
                case 0:
                    powerUpType = PowerUps.SuperJump;
                    bonusButtons[i].transform.Find("Text").GetComponent<Text>().text = rocketPowerUpCount + "";
                    break;
                case 1:
                    powerUpType = PowerUps.Invincibility;
                    bonusButtons[i].transform.Find("Text").GetComponent<Text>().text = helmetPowerUpCount + "";
                    break;
                case 2:
                    powerUpType = PowerUps.DoubleCoins;
                    bonusButtons[i].transform.Find("Text").GetComponent<Text>().text = doubleCoinsPowerUpCount + "";
                    break;
                default:
                    break;
            }

            if (!updateOnlyText)
            {
                if (IsPowerUpAvailable(powerUpType))
                {
                    bonusButtons[i].interactable = true;
                }
                else
                {
                    bonusButtons[i].interactable = false;
                }
            }
        }
    }

    /// <summary>
    /// Ids 0 to 4 each have a name; any other id falls back to id 0's name.
    /// </summary>
    public string GetCharacterName(int characterId)
    {
        switch (characterId)
        {
            case 0:
                return "Tom";
            case 1:
                return "Angela";
            case 2:
                return "Ben";
            case 3:
                return "Hank";
            case 4:
                return "Ginger";
            default:
                return "Tom";
        }
    }

    public void SetSecondChanceAvailability(bool available)
    {
        secondChanceAvailable = available;
    }

    /// <summary>
    /// Adds through the currentCoins setter, so the coin text and the saved value are refreshed.
    /// Example: 40 coins with 12 earned this round become 52.
    /// </summary>
    public void DoubleLastRoundCoins()
    {
        currentCoins += currentCoinsPerRound;
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so childCount stays the same during the loop
    /// and every child is visited. The objects still exist for the rest of this frame.
    /// </summary>
    public void DestroyAllMovingCakes()
    {
        for (int i = 0; i < cakePiecesSpawner.movingCakesContainer.childCount; i++)
        {
            Destroy(cakePiecesSpawner.movingCakesContainer.GetChild(i).gameObject);
        }
    }

    public void DestroyAllFixedCakes()
    {
        for (int i = 0; i < cakePiecesSpawner.fixedCakesContainer.childCount; i++)
        {
            Destroy(cakePiecesSpawner.fixedCakesContainer.GetChild(i).gameObject);
        }
    }

    public void DestroyAllPowerUps()
    {
        for (int i = 0; i < cakePiecesSpawner.powerUpsContainer.childCount; i++)
        {
            Destroy(cakePiecesSpawner.powerUpsContainer.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Called when the continue countdown ends; the rocket choice is used once and then cleared.
    /// </summary>
    public void OnCountdownOver()
    {
        if (rocketPowerUpSelected)
        {
            _player.SetSuperJump(true);
        }
        rocketPowerUpSelected = false;
    }

    public void SecondChance()
    {
        StartCoroutine(ShowSecondChanceScreen());
    }

    public void GameOver(bool showInterstitial = true)
    {
        StartCoroutine(GameOverCoroutine(showInterstitial));
    }

    /// <summary>
    /// Hides the cake's "Cake" child at once and keeps the camera following only when no second
    /// chance is left. If a rewarded video is loaded, or in the editor, it waits timeout seconds
    /// and shows the second-chance layer when one is available; otherwise it offers double coins if
    /// coins were earned this round, and if not it ends the game. Without a loaded video it goes
    /// straight to game over. Moving cakes are destroyed at the end in every case.
    /// </summary>
    public IEnumerator ShowSecondChanceScreen(GameObject cakeObj = null, float timeout = 0.2f)
    {
        print("second chance " + Singleton<Events>.Instance.GameplayStatus);
        CameraFollowPlayer.follow = !instance.secondChanceAvailable;
        if (cakeObj)
            cakeObj.transform.Find("Cake").gameObject.SetActive(false);

        if ((Main.NativeInterface && Main.NativeInterface.Video.IsRewardedVideoLoaded()) || Application.isEditor)
        {
            if (instance.secondChanceAvailable)
            {
                yield return new WaitForSeconds(timeout);

                if (cakeObj)
                    Destroy(cakeObj);

                MonoSingleton<UIManager>.Instance.Switch(Layer.SecondChance, UIAction.Show, -1);
            }
            else if (currentCoinsPerRound > 0)
            {
                MonoSingleton<UIManager>.Instance.Switch(Layer.DoubleCoins, UIAction.Show, 0);
            }
            else
            {
                GameOver();
            }
        }
        else
        {
            print("no video loaded going to game over!");
            GameOver();
        }

        instance.DestroyAllMovingCakes();

        yield return null;
    }

    /// <summary>
    /// Zooms in and, once the second chance is used up, waits 1.3 s before switching to the
    /// game-over layer. A new high score picks the other animation and is submitted. User data is
    /// committed on every game over and also synced when the counter is a multiple of 15, so a
    /// counter of 0 or 15 syncs. After 0.13 s the player, cakes, power-ups and camera return to the
    /// start, with gravity set to 0 until ResetPlayer restores it.
    /// </summary>
    IEnumerator GameOverCoroutine(bool showInterstitial = true)
    {
        gameOver = true;
        print("game over " + Singleton<Events>.Instance.GameplayStatus);

        mainCamera.GetComponent<CameraFollowPlayer>().ZoomIn(true);

        if (!instance.secondChanceAvailable)
        {
            yield return new WaitForSeconds(1.3f);
        }
        else
        {
            CameraFollowPlayer.follow = true;
        }

        MonoSingleton<UIManager>.Instance.Switch(Layer.Ingame, UIAction.Hide, -1);

        MonoSingleton<UIManager>.Instance.Switch(Layer.GameOver, UIAction.Show, 0);

        string animation = "FadeIn";

        if (lastHighScore < highScore)
        {
            animation = "FadeInNewHighscore";
            SubmitLeaderboardScore(highScore);
        }

        GameUserData.OnlyCommitUserData();


        // The counter has not been raised yet here, so a fresh install (counter 0) syncs on its
        // first game over.
        if ((currentGameOverCounter % 15 == 0))
        {
            GameUserData.OnlySyncUserData();
        }

        //Animation of the game over screen
        Singleton<LayerManager>.Instance.GetLayerEntry(Layer.GameOver).LayerConfig.transform.GetChild(0).GetComponent<Animator>().Play(animation);

        yield return new WaitForSeconds(0.13f);

        Animator playerAnimator = _player.GetComponent<Animator>();
        playerAnimator.Play("PlayerTouchGround");
        playerAnimator.SetBool("StaggerLeft", false);
        playerAnimator.SetBool("StaggerRight", false);
        _player.SetMirrored(false);
        PlayerJump.grounded = true;
        PlayerJump.jumping = false;
        _player.pushed = false;
        CakePiece.pushed = false;
        //Reset the spawner counter
        cakePiecesSpawner.spawnedCounter = 0;

        //Reset player and cake
        _player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        _player.GetComponent<Rigidbody2D>().gravityScale = 0;
        DestroyAllFixedCakes();
        DestroyAllMovingCakes();
        DestroyAllPowerUps();
        _player.transform.position = new Vector3(0, _player.startPosition.y, _player.startPosition.z);
        // Unlike ResetGame, no half-gap offset is added; ResetGame sets lastPosition again anyway
        // before the next round.
        cakePiecesSpawner.lastPosition = _player.transform.position;

        mainCamera.GetComponent<CameraFollowPlayer>().ResetCameraPosition();

        currentGameOverCounter++;
        PlayerPrefs.SetInt(Application.productName + "_GameOverCounter", currentGameOverCounter);

        //pause showing the interstitial for IOS untill the double coin screen is enabled
        if (showInterstitial)
        {
            if (Application.platform.Equals(RuntimePlatform.IPhonePlayer))
            {
                // On iPhone the interstitial waits until doubleCoins is cleared. GameOver(false)
                // from the double-coins reward skips this block entirely.
                while (instance.doubleCoins)
                {
                    yield return null;
                }
            }
            ShowInterstitial();
        }

        // Checked after the increment. Example: the counter going from 9 to 10 asks for a rating,
        // and the next request comes at 20.
        if((currentGameOverCounter % 10 == 0))
        {
            ShowRateThisApp();
        }
        
        yield return null;
    }

    /// <summary>
    /// Does nothing in the editor or without a native interface.
    /// </summary>
    public void ShowInterstitial()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Debug.Log(">>> ShowInterstitial ");
        Main.NativeInterface.Video.ShowInterstitial();
    }

    /// <summary>
    /// Without a native interface or in the editor, the reward is granted through a timer delay of
    /// 1: secondChance continues the round with ResetGame(true), and doubleCoins adds this round's
    /// coins and ends the game without an interstitial. If both flags are set, both run. On device
    /// the video is shown only if loaded, and a new one is fetched afterwards in both cases.
    /// </summary>
    public void ShowRewardedVideo()
    {
        Debug.Log(">>> ShowRewardedVideo ");

        if (Application.isEditor || !Main.NativeInterface)
        {
            if (secondChance)
            {

                Singleton<Timer>.Instance.Add(1, () =>
                {
                    ResetGame(true);
                });
            }
            if (doubleCoins)
            {
                Singleton<Timer>.Instance.Add(1, () =>
                {
                    DoubleLastRoundCoins();
                    GameOver(false);
                });
            }
            return;
        }

        if (Main.NativeInterface.Video.IsRewardedVideoLoaded())
        {
            Debug.Log(">>> Rewarded video Loaded ");
            Main.NativeInterface.Video.ShowRewardedVideo();
        }
        if (Main.NativeInterface)
        {
            Main.NativeInterface.Video.FetchRewardedVideo();
        }
    }

    public void ShowSettings()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Debug.Log(">>> Show Settings...");
        Main.NativeInterface.Application.ShowSettings();
    }


    public void RestoreInAppPurchases()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Debug.Log(">>> RestoreInAppPurchases ");
        Main.NativeInterface.Store.RestoreInAppPurchases();
    }

    public void PurchaseIap()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Debug.Log(">>> PurchaseIap ");
        Main.NativeInterface.Store.BuyRemoveAdsInAppPurchase();
    }

    public void ShowAdBanner()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Main.NativeInterface.Banner.Show();
    }

    public void HideAdBanner()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Main.NativeInterface.Banner.Hide();
    }

    public void ShowRateThisApp()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Debug.Log(">>> Show rate This app");
        Main.NativeInterface.Application.ShowRateThisAppIfPossible();
    }

    public void ShowLeaderboard()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Debug.Log(">>> ShowLeaderboard ");

        Main.NativeInterface.Application.ShowLeaderboard(leaderboardIdAndroid);
    }

    /// <summary>
    /// Static, so it uses its parameter rather than the instance's highScore. The leaderboard id is
    /// chosen from the runtime platform.
    /// </summary>
    public static void SubmitLeaderboardScore(int highScore)
    {
        if (Application.isEditor || !Main.NativeInterface)
            return;

        Debug.Log(">>> SubmitLeaderboardScore ");

        string leaderboardId = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                leaderboardId = leaderboardIdAndroid;
                break;
            case RuntimePlatform.IPhonePlayer:
                leaderboardId = leaderboardIdIOS;
                break;
            default:
                break;
        }
        Main.NativeInterface.Application.SubmitLeaderboardScore(leaderboardId, highScore);
    }

    public void ShowFacebookPage()
    {
        GameUserData.OpenFacebookPage();
    }

    /// <summary>
    /// The editor and platforms without a native interface use the inspector toggles in place of
    /// the platform's settings.
    /// </summary>
    public bool GetMusicEnabled()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return editorMusicEnabled;

        return Main.NativeInterface.Application.GetMusicEnabled();
    }

    public bool GetSfxEnabled()
    {
        if (Application.isEditor || !Main.NativeInterface)
            return editorSoundEnabled;

        return Main.NativeInterface.Application.GetSfxEnabled();
    }

    /// <summary>
    /// Exceptions are caught and dropped so the five-second poll in Update never throws. When music
    /// is allowed and "Audio: BGMMain" is missing, the track is started again before the
    /// sound-effect flag is applied.
    /// </summary>
    public void UpdateMusicAndSfxStatus()
    {
        try
        {
            MonoSingleton<SoundManager>.Instance.EnableDisableSound(SoundManager.SoundType.Music, GetMusicEnabled());
            if (MonoSingleton<SoundManager>.Instance.AllowMusic)
            {
                Transform bgmMain = MonoSingleton<SoundManager>.Instance.transform.Find("Audio: BGMMain");
                if (!bgmMain)
                {
                    MonoSingleton<SoundManager>.Instance.Play("BGMMain", SoundManager.SoundType.Music, true, 1f, 0f, 0f);
                }
            }

            MonoSingleton<SoundManager>.Instance.EnableDisableSound(SoundManager.SoundType.Soundeffect, GetSfxEnabled());
        }
        catch (Exception) { }
    }

    /// <summary>
    /// Writes both texts directly, so highScoreText and coinsText must already be assigned; unlike
    /// the setters, there is no lookup by name here.
    /// </summary>
    public void UpdateUserDataUIText()
    {
        highScoreText.text = highScore + "";
        coinsText.text = currentCoins + "";
    }

    /// <summary>
    /// Coins go through the setter and are saved when usePlayerPrefs is true. The power-up counts
    /// and unlock flags change only in memory until the matching Save methods are called.
    /// </summary>
    public void UnlockEverything()
    {
        currentCoins = 9999;
        rocketPowerUpCount = 10;
        helmetPowerUpCount = 10;
        doubleCoinsPowerUpCount = 10;

        for (int i = 0; i < unlockedCharacters.Count; i++)
        {
            unlockedCharacters[i].unlocked = true;
            for (int j = 0; j < unlockedCharacters[i].availableClothes.Count; j++)
            {
                unlockedCharacters[i].availableClothes[j].unlocked = true;
            }
        }

        for (int i = 0; i < unlockedBackgrounds.Count; i++)
        {
            unlockedBackgrounds[i].unlocked = true;
        }
    }

    /// <summary>
    /// Elapsed splash time shared with LoadingBarFill. It starts at 0 and is never reset here.
    /// </summary>
    public float Timer;
}
