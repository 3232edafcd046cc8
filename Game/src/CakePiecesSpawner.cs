/*
 * Builds an endless vertical stack of cake pieces. A coroutine keeps a small pool of inactive,
 * pre-built pieces filled. On each tick it either activates the oldest pooled piece or, on a
 * random roll, spawns an invincibility or super-jump pickup and pauses. Piece type, speed, spawn
 * interval, power-up chance and direction sequence all come from the difficulty entry in the game
 * data, looked up at difficulty minus one and clamped to the list. A second coroutine builds and
 * activates pieces while the player super-jumps. Both coroutines share lastPosition,
 * spawnedCounter and the pool, so heights keep stacking across them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyRoar.Framework;

public class CakePiecesSpawner : MonoBehaviour
{
    /// <summary>
    /// When true, each tick appends the next pooled piece to the player's CalcValues stack and
    /// clears its jumped flag.
    /// </summary>
    public bool autoJump = false;

    private GameObject _player;

    private PlayerJump _playerJump;

    /// <summary>
    /// Pieces instantiated ahead of time and kept inactive; index 0 is the next one to activate,
    /// and the list is refilled up to poolSize.
    /// </summary>
    public List<GameObject> poolCakePiecesList = new List<GameObject>();
    public int poolSize = 1;

    /// <summary>
    /// Newest piece first, since new pieces are inserted at index 0; the main coroutine destroys
    /// entries from the end once the count passes maxCakesOnScreen.
    /// </summary>
    public List<GameObject> cakesSpawned = new List<GameObject>();
    public int maxCakesOnScreen = 50;

    public Transform fixedCakesContainer;
    public Transform movingCakesContainer;
    public Transform powerUpsContainer;

    [Header("Cake pieces prefab")]
    public GameObject[] cakePiecesPrefabsObj;

    [Space(50)][Header("PowerUps")]
    public GameObject specialObjectInvincibilityObj; // invisibility
    public GameObject specialObjectSuperJumpObj; // super jump

    [Space(50)]
    public GameObject leftAnchorSpawnPos;
    public GameObject rightAnchorSpawnPos;

    /// <summary>
    /// Most recently activated piece; its speed bounds how much faster the next new piece may be.
    /// </summary>
    public GameObject lastSpawnedCakePieceObj;
    public GameObject highScoreLineObj;

    /// <summary>
    /// Running activation count, written into each piece's sorting order so every newly activated
    /// piece draws above the earlier ones.
    /// </summary>
    private int activated = 0;

    [HideInInspector]
    public CakePiece.Direction lastDirection;
    /// <summary>
    /// Set by SetNextDirection from the difficulty's sequence; undefined means "alternate from
    /// lastDirection".
    /// </summary>
    public CakePiece.Direction chosenDirection = CakePiece.Direction.undefined;

    /// <summary>
    /// Position of the last instantiated piece; its y only grows, because each new piece is placed
    /// relative to it.
    /// </summary>
    public Vector3 lastPosition = new Vector3();

    /// <summary>
    /// Number of pieces instantiated so far. It decides when difficulty rises, and at 0 it marks
    /// the very first piece. ResetSpawner sets it to the current score.
    /// </summary>
    public int spawnedCounter = 0;

    public float spaceBetweenCakePieces = 0.01f;

    public bool spawnSpecialObject = false;
    public bool forceSpawnSpecialObject = false;
    public bool _spawning = false;
    /// <summary>
    /// Minimum seconds after a power-up before the random power-up roll runs again;
    /// forceSpawnSpecialObject ignores it.
    /// </summary>
    public float timeoutBetweenPowerups = 5f;
    private bool _spawn = false;

    /// <summary>
    /// Setting true starts SpawnCakePieces unless a run is already active. Setting false makes a
    /// running loop exit at its next condition check.
    /// </summary>
    public bool spawn
    {
        set
        {
            _spawn = value;

            Debug.Log("Cake spawning: " + _spawn);

            if (value &&
                !_spawning)
            {
                StartCoroutine(SpawnCakePieces(2f));
            }
        }
        get
        {
            return _spawn;
        }
    }

    public bool noDelayOnSpawner = false;
    public float startSpawnTimeAfterPowerUpSpawned = 0f;

    /// <summary>
    /// _playerJump stays null when no object is tagged Player, and then no invincibility pickup can
    /// be chosen.
    /// </summary>
    private void Awake()
    {
        _player = GameObject.FindGameObjectWithTag("Player");

        if (_player)
        {
            _playerJump = _player.GetComponent<PlayerJump>();
        }

        currentTimeBetweenPowerups = 0f;
    }

    private void Start()
    {
        spawn = true;
    }

    private void Update()
    {

    }

    /// <summary>
    /// Time.time of the last power-up. Starting at 0 lets the first roll happen as soon as
    /// Time.time passes timeoutBetweenPowerups.
    /// </summary>
    private float currentTimeBetweenPowerups = 0f;

    /// <summary>
    /// Step index into the difficulty's cakeSequence, with currentSequenceDirection counting pieces
    /// already emitted in that step; both reset to 0 when difficulty changes.
    /// </summary>
    public int currentSequence = 0;
    public int currentSequenceDirection = 0;

    /// <summary>
    /// Applied to every moving piece when a super jump starts, and to each piece activated during
    /// it.
    /// </summary>
    public float cakeSpeedDuringsuperJump = 7f;

    /// <summary>
    /// The argument picks the slow, medium or fast range (0, 1, 2); any other value leaves both
    /// bounds at 0. Only the maximum grows with score. For example, slow max 2, add 0.01 per point
    /// and score 100 give 3, which is then cut to GlobalMaxCakeSpeed.
    /// </summary>
    private float GetCakePiecesSpeed(int cakePiece)
    {
        float addSpeed = GameManager.instance.gameData.GlobalAddSpeedPerScore * GameManager.instance.currentScore;

        float cakeSpeed = 0f;

        float speedMin = 0f;
        float speedMax = 0f;

        switch(cakePiece)
        {
            case 0:
                speedMin = GameManager.instance.gameData.cakeSlowSpeedMin; 
                speedMax = GameManager.instance.gameData.cakeSlowSpeedMax + addSpeed;
                break;

            case 1: 
                speedMin = GameManager.instance.gameData.cakeMediumSpeedMin; 
                speedMax = GameManager.instance.gameData.cakeMediumSpeedMax + addSpeed;
                break;

            case 2: 
                speedMin = GameManager.instance.gameData.cakeFastSpeedMin;   
                speedMax = GameManager.instance.gameData.cakeFastSpeedMax + addSpeed;
                break;
        }

        speedMax = Mathf.Min(speedMax, GameManager.instance.gameData.GlobalMaxCakeSpeed);

        // Random.Range with floats includes both ends.
        cakeSpeed = Random.Range(speedMin, speedMax);

        // If the lastSpawnedCakePieceObj speed difference is higher than the set spawner timout
        if(lastSpawnedCakePieceObj != null)
        {
            float lastSpawnedCakePieceObjSpeed = lastSpawnedCakePieceObj.GetComponent<CakePiece>().speed;

            if(lastSpawnedCakePieceObjSpeed != 0)
            {
                // The spawn interval doubles as the largest speed step allowed over the last
                // activated piece. For example, last speed 2, interval 0.5 and a rolled 3.1 give a
                // difference of 1.1 ≥ 0.5, so the speed becomes 2.5.
                float currentSpeedDifference = cakeSpeed - lastSpawnedCakePieceObjSpeed;
                float spawnerTimeout = GetSpawnerTimeout(GameManager.instance.currentDifficulty);

                if(currentSpeedDifference >= spawnerTimeout)
                {
                    cakeSpeed = lastSpawnedCakePieceObjSpeed + spawnerTimeout;
                }
            }
        }

        return cakeSpeed;
    }

    /// <summary>
    /// Picks one entry of the difficulty's cakes list at random, since the int Random.Range
    /// excludes its max, or 0 when the list is null or empty. The caller clamps the result to the
    /// prefab array.
    /// </summary>
    private int GetCakePieceType(int difficulty)
    {
        // Difficulty 1 maps to entry 0; 0 or less also gives entry 0, and values past the list
        // reuse the last entry. difficultiesList needs at least one entry.
        int clampedDifficulty = Mathf.Clamp(difficulty - 1, 0, GameManager.instance.gameData.difficultiesList.Count - 1);

        var cakes = GameManager.instance.gameData.difficultiesList[clampedDifficulty].cakes;

        if (cakes != null &&
            cakes.Count > 0)
        {
            return cakes[UnityEngine.Random.Range(0, cakes.Count)];
        }

        return 0;
    }

    /// <summary>
    /// Seconds waited between activations at this difficulty; GetCakePiecesSpeed also uses it as a
    /// speed cap.
    /// </summary>
    private float GetSpawnerTimeout(int difficulty)
    {
        int clampedDifficulty = Mathf.Clamp(difficulty - 1, 0, GameManager.instance.gameData.difficultiesList.Count - 1);

        return GameManager.instance.gameData.difficultiesList[clampedDifficulty].spawnTimerCake;
    }

    /// <summary>
    /// Percentage compared with a roll from 1 to 100 in SpawnCakePieces.
    /// </summary>
    private float GetSpawnChancePowerUp(int difficulty)
    {
        int clampedDifficulty = Mathf.Clamp(difficulty - 1, 0, GameManager.instance.gameData.difficultiesList.Count - 1);

        return GameManager.instance.gameData.difficultiesList[clampedDifficulty].spawnChancePowerUps;
    }

    /// <summary>
    /// Threshold for a 0–100 roll: rolls at or above it choose invincibility, so a higher value
    /// favours super jump.
    /// </summary>
    private float GetHelmetRocketRatio(int difficulty)
    {
        int clampedDifficulty = Mathf.Clamp(difficulty - 1, 0, GameManager.instance.gameData.difficultiesList.Count - 1);

        return GameManager.instance.gameData.difficultiesList[clampedDifficulty].HelmetVsRocketRatio;
    }

    /// <summary>
    /// Compares the spawnedCounter field with the current entry's nextDifficulty and raises
    /// difficulty by at most one per call. For example, threshold 20 and counter 20 move difficulty
    /// from 1 to 2.
    /// </summary>
    private int CalculateDifficulty(int currentDifficulty, int currentScore)
    {
        int clampedDifficulty = Mathf.Clamp(currentDifficulty - 1, 0, GameManager.instance.gameData.difficultiesList.Count - 1);

        if (spawnedCounter >= GameManager.instance.gameData.difficultiesList[clampedDifficulty].nextDifficulty)
        {
            currentDifficulty = currentDifficulty + 1;

            return currentDifficulty;
        }

        return currentDifficulty;
    }

    /// <summary>
    /// A sequence step with duration 2 yields its direction on two calls. The third call moves to
    /// the next step and returns undefined, so that piece alternates. Once all steps are used,
    /// every call returns undefined.
    /// </summary>
    private void SetNextDirection(int currentDifficulty)
    {
        int clampedDifficulty = Mathf.Clamp(currentDifficulty - 1, 0, GameManager.instance.gameData.difficultiesList.Count - 1);

        if(currentSequence < GameManager.instance.gameData.difficultiesList[clampedDifficulty].cakeSequence.Count)
        {
            if(currentSequenceDirection < GameManager.instance.gameData.difficultiesList[clampedDifficulty].cakeSequence[currentSequence].duration)
            {
                chosenDirection = GameManager.instance.gameData.difficultiesList[clampedDifficulty].cakeSequence[currentSequence].direction;
                currentSequenceDirection += 1;
            }
            else
            {
                // The step change itself emits no sequence direction.
                currentSequence += 1;
                currentSequenceDirection = 0;
                chosenDirection = CakePiece.Direction.undefined;
            }
        }
        else
        {
            chosenDirection = CakePiece.Direction.undefined;
        }
    }

    /// <summary>
    /// Destroys only pooled, not yet activated pieces. It walks backwards so RemoveAt never shifts
    /// an index still to be visited. If spawn starts a new coroutine here, that coroutine first
    /// waits 2 s, so the pool is empty before it refills.
    /// </summary>
    public void ResetSpawner()
    {
        spawn = true;

        for(int i = poolCakePiecesList.Count - 1; i >= 0; i--)
        {
            GameObject obj = poolCakePiecesList[i];

            poolCakePiecesList.RemoveAt(i);

            Destroy(obj);
        }

        // Ties difficulty thresholds to the score reached.
        spawnedCounter = GameManager.instance.currentScore;
    }

    /// <summary>
    /// Y of the stack slot at index position: each slot adds the first prefab's Cake sprite height
    /// plus the gap. For example, height 0.5, gap 0.01 and position 3 give -2.1 + 3 × 0.51 = -0.57.
    /// </summary>
    public float GetCakeYPos(int position, float startPosition = -2.1f)
    {
        return startPosition + (position
                                * (cakePiecesPrefabsObj[0].transform.Find("Cake").GetComponent<SpriteRenderer>().bounds.size.y
                                + spaceBetweenCakePieces));
    }

    /// <summary>
    /// Both size helpers need a child named "Cake" with a SpriteRenderer.
    /// </summary>
    public float GetCakeWidth(GameObject cakeObj)
    {
        return cakeObj.transform.Find("Cake")
                        .GetComponent<SpriteRenderer>().bounds.size.x;
    }

    public float GetCakeHeight(GameObject cakeObj)
    {
        return cakeObj.transform.Find("Cake")
                        .GetComponent<SpriteRenderer>().bounds.size.y;
    }

    public IEnumerator SpawnCakePieces(float delay = 2f)
    {
        // Keeps a second call from running a parallel loop.
        if(_spawning)
        {
            yield break;
        }

        _spawning = true;

        // Acts as an if: outside Game status it clears the flag and quits, so a later spawn = true
        // can start it again.
        while(!Events.Instance.GameplayStatus.Equals(GameplayStatus.Game))
        {
            _spawning = false;

            yield break;
        }

        yield return new WaitForSeconds(2f);

        noDelayOnSpawner = false;

        // Ends when spawn turns false or play leaves Game status; _spawning is then cleared after
        // the loop.
        while (spawn && Events.Instance.GameplayStatus.Equals(GameplayStatus.Game))
        {
            // Builds one pooled piece per frame until the pool is full.
            while (poolCakePiecesList.Count < poolSize)
            {
                // A cakes entry beyond the prefab array falls back to the last prefab.
                int randomCakePiece = Mathf.Clamp(GetCakePieceType(GameManager.instance.currentDifficulty), 
                                                0, cakePiecesPrefabsObj.Length - 1);

                GameObject nextCakePrefabObj = cakePiecesPrefabsObj[randomCakePiece];

                SetNextDirection(GameManager.instance.currentDifficulty);

                // Sequence direction when defined; otherwise flips the previous one, so left
                // becomes right and anything else becomes left.
                if (!chosenDirection.Equals(CakePiece.Direction.undefined))
                {
                    lastDirection = chosenDirection;
                }
                else
                {
                    lastDirection = (lastDirection.Equals(CakePiece.Direction.left)) ? CakePiece.Direction.right : CakePiece.Direction.left;
                }

                Vector3 spawnPos = (lastDirection.Equals(CakePiece.Direction.left)) ? leftAnchorSpawnPos.transform.position : rightAnchorSpawnPos.transform.position;

                float height = GetCakeHeight(nextCakePrefabObj);
                // The first piece sits half a height above lastPosition; later ones sit a full
                // height plus the gap above the previous one. For example, y 1.0, height 0.5 and
                // gap 0.01 give 1.51.
                spawnPos.y = lastPosition.y + ((spawnedCounter == 0) ? height / 2 : height + spaceBetweenCakePieces);

                lastPosition = spawnPos;

                GameObject cakePieceObj = Instantiate(nextCakePrefabObj, spawnPos, Quaternion.identity);

                cakesSpawned.Insert(0, cakePieceObj);

                // Trims the oldest entries down to maxCakesOnScreen; null entries are skipped and
                // stay in the list.
                if(cakesSpawned.Count > maxCakesOnScreen)
                {
                    for(int i = cakesSpawned.Count - 1; i >= maxCakesOnScreen; i--)
                    {
                        if (cakesSpawned[i] == null)
                        {
                            continue;
                        }

                        Destroy(cakesSpawned[i]);

                        cakesSpawned.RemoveAt(i);
                    }
                }

                CakePiece cakePiece = cakePieceObj.GetComponent<CakePiece>();

                cakePiece.spawnedNumber = spawnedCounter;
                cakePiece.currentDirection = lastDirection;
                cakePiece.cakePiecesSpawner = this;

                // Speed is fixed when the piece is built, capped against the last activated piece
                // rather than the last pooled one.
                cakePiece.speed = GetCakePiecesSpeed(randomCakePiece);

                // Stays hidden until its activation turn.
                cakePieceObj.SetActive(false);

                poolCakePiecesList.Add(cakePieceObj);

                spawnedCounter += 1;

                yield return null;
            }

            if(autoJump)
            {
                _player.GetComponent<CalcValues>().stackObjs.Add(poolCakePiecesList[0]);
                _player.GetComponent<CalcValues>().jumped = false;
            }

            // The roll only runs once the cooldown is over; otherwise spawnSpecialObject keeps
            // whatever value it has.
            if (Time.time > (currentTimeBetweenPowerups + timeoutBetweenPowerups))
            {
                spawnSpecialObject = TinyRoar.Framework.Singleton<RandomGenerator>.Instance.Next(1, 101) <= GetSpawnChancePowerUp(GameManager.instance.currentDifficulty) ? true : false;
            }

            // A power-up replaces this tick's activation; the pooled piece waits for the next
            // tick.
            if (spawnSpecialObject || forceSpawnSpecialObject)
            {
                currentTimeBetweenPowerups = Time.time;
                forceSpawnSpecialObject = false;
                spawnSpecialObject = false;

                float powerUpHeight = 1.5f;

                // Needs PlayerJump.lastCakePieceJumpedOn to be set.
                Transform lastCakeJumpedOn = PlayerJump.lastCakePieceJumpedOn.transform.Find("Cake");

                // Y is the landed piece's position plus half its Cake height plus 1.5. Without a
                // Cake child it also adds half the next pooled piece's height and the gap.
                Vector3 newPos = PlayerJump.lastCakePieceJumpedOn.transform.position + new Vector3(0f, (lastCakeJumpedOn) ?
                                        lastCakeJumpedOn.GetComponent<SpriteRenderer>().bounds.size.y / 2 + powerUpHeight : PlayerJump.lastCakePieceJumpedOn.GetComponent<SpriteRenderer>().bounds.size.y / 2 + ((GetCakeHeight(poolCakePiecesList[0]) / 2) + spaceBetweenCakePieces) + powerUpHeight, 0f);

                // The pickup copies x, z and travel direction from a random pooled piece, so it
                // starts on that piece's side.
                GameObject randomCakeObj = poolCakePiecesList[Random.Range(0, poolCakePiecesList.Count)];

                newPos.x = randomCakeObj.transform.position.x;
                newPos.z = randomCakeObj.transform.position.z;

                // Invincibility needs the roll, a PlayerJump component and a player not already
                // invincible; every other case spawns super jump.
                if (TinyRoar.Framework.Singleton<RandomGenerator>.Instance.Next(0, 101) >= GetHelmetRocketRatio(GameManager.instance.currentDifficulty) &&
                    _playerJump && 
                    !_playerJump.Invincible)
                {
                    GameObject powerUpObj = Instantiate(specialObjectInvincibilityObj, 
                                                        newPos, 
                                                        Quaternion.identity);

                    CakePiece powerUpObjCake = powerUpObj.GetComponent<CakePiece>();

                    powerUpObjCake.currentDirection = randomCakeObj.GetComponent<CakePiece>().currentDirection;

                    powerUpObjCake.powerUp = PowerUps.Invincibility;

                    powerUpObjCake.speed = Random.Range(GameManager.instance.gameData.invincibilitySpeedMin, GameManager.instance.gameData.invincibilitySpeedMax);

                    powerUpObj.transform.SetParent(powerUpsContainer);

                    powerUpObjCake.spawnedNumber = spawnedCounter;
                }
                else
                {
                    GameObject powerUpObj = Instantiate(specialObjectSuperJumpObj, 
                                                        newPos, 
                                                        Quaternion.identity);

                    CakePiece powerUpObjCake = powerUpObj.GetComponent<CakePiece>();

                    powerUpObjCake.currentDirection = randomCakeObj.GetComponent<CakePiece>().currentDirection;

                    powerUpObjCake.powerUp = PowerUps.SuperJump;

                    powerUpObjCake.speed = Random.Range(GameManager.instance.gameData.superJumpSpeedMin, GameManager.instance.gameData.superJumpSpeedMax);

                    powerUpObj.transform.SetParent(powerUpsContainer);

                    powerUpObjCake.spawnedNumber = spawnedCounter;
                }

                // Holds the next piece for 2 seconds; a helmet change zeroes the start time and
                // ends the hold at once.
                startSpawnTimeAfterPowerUpSpawned = Time.time;

                while(Time.time - startSpawnTimeAfterPowerUpSpawned < 2f)
                {
                    yield return null;
                }
            }
            else
            {
                activated += 1;

                // Recorded so the next new piece's speed is capped against this one.
                lastSpawnedCakePieceObj = poolCakePiecesList[0];

                poolCakePiecesList[0].transform.Find("Cake").GetComponent<SpriteRenderer>().sortingOrder = activated;

                // Remembers the difficulty so a change can be detected.
                int before = GameManager.instance.currentDifficulty;

                GameManager.instance.currentDifficulty = CalculateDifficulty(GameManager.instance.currentDifficulty, spawnedCounter);

                if(before != GameManager.instance.currentDifficulty)
                {
                    // A new difficulty starts its direction sequence from the first step.
                    currentSequence = 0;
                    currentSequenceDirection = 0;
                }

                poolCakePiecesList[0].SetActive(true);

                poolCakePiecesList[0].GetComponent<CakePiece>().pieceAge = Time.time;

                // The super-jump coroutine retunes the speed of everything under this container.
                poolCakePiecesList[0].transform.SetParent(movingCakesContainer);

                // Leaves room for the refill at the top of the next loop.
                poolCakePiecesList.RemoveAt(0);
            }

            // Uses the difficulty after any rise above.
            yield return new WaitForSeconds(GetSpawnerTimeout(GameManager.instance.currentDifficulty));
        }

        _spawning = false;
    }

    /// <summary>
    /// Runs while PlayerJump.superJumping is set, or until SuperJumpStacksNumber pieces have been
    /// activated. Each piece is built only after the player climbs past the previous one.
    /// </summary>
    public IEnumerator SpawnCakePiecesDuringSuperJump()
    {
        int stackCount = 0;
        // Counts activations against the player's SuperJumpStacksNumber.
        int stacksActivatedCount = 0;

        for(int i = 0; i < movingCakesContainer.childCount; i++)
        {
            movingCakesContainer.GetChild(i).GetComponent<CakePiece>().speed = cakeSpeedDuringsuperJump;
        }

        while (PlayerJump.superJumping)
        {
            // Default used by the wait at the end when the pool was already full and no piece was
            // built.
            float height = 1f;

            while (poolCakePiecesList.Count < poolSize)
            {
                int randomCakePiece = Mathf.Clamp(GetCakePieceType(GameManager.instance.currentDifficulty),
                                                0, cakePiecesPrefabsObj.Length - 1);

                GameObject nextCakePrefabObj = cakePiecesPrefabsObj[randomCakePiece];

                // Always alternates here; the difficulty sequence is not consulted.
                lastDirection = (lastDirection.Equals(CakePiece.Direction.left)) ? CakePiece.Direction.right : CakePiece.Direction.left;

                Vector3 spawnPos = (lastDirection.Equals(CakePiece.Direction.left)) ? leftAnchorSpawnPos.transform.position : rightAnchorSpawnPos.transform.position;

                height = GetCakeHeight(nextCakePrefabObj);
                spawnPos.y = lastPosition.y + ((spawnedCounter == 0) ? height / 2 : height + spaceBetweenCakePieces);

                lastPosition = spawnPos;

                // Waits until the player is one piece height plus the gap above the new slot. For
                // example, slot y 5.0, height 0.5 and gap 0.01 need player y ≥ 5.51.
                while (_player.transform.position.y < lastPosition.y + height + spaceBetweenCakePieces)
                {
                    yield return null;
                }

                GameObject cakePieceObj = Instantiate(nextCakePrefabObj, spawnPos, Quaternion.identity);

                cakesSpawned.Insert(0, cakePieceObj);

                CakePiece cakePiece = cakePieceObj.GetComponent<CakePiece>();

                cakePiece.spawnedNumber = spawnedCounter;
                cakePiece.currentDirection = lastDirection;
                cakePiece.cakePiecesSpawner = this;

                // The very first piece keeps the speed stored in its prefab.
                if(spawnedCounter > 0)
                {
                    cakePiece.speed = GetCakePiecesSpeed(randomCakePiece);
                }

                cakePieceObj.SetActive(false);

                poolCakePiecesList.Add(cakePieceObj);

                spawnedCounter += 1;

                stackCount += 1;

                yield return null;
            }

            if (autoJump)
            {
                _player.GetComponent<CalcValues>().stackObjs.Add(poolCakePiecesList[0]);
                _player.GetComponent<CalcValues>().jumped = false;
            }

            // Activation here skips trimming, difficulty updates and the power-up roll.
            activated += 1;

            lastSpawnedCakePieceObj = poolCakePiecesList[0];

            CakePiece currentCakePiece = poolCakePiecesList[0].GetComponent<CakePiece>();

            poolCakePiecesList[0].transform.Find("Cake").GetComponent<SpriteRenderer>().sortingOrder = activated;

            // Overrides the speed rolled at build time and turns off the speed multiplier.
            currentCakePiece.speed = cakeSpeedDuringsuperJump;
            currentCakePiece.useMultiplierSpeed = false;

            currentCakePiece.pieceAge = Time.time;

            // The piece reparents itself to the fixed container rather than the moving one.
            currentCakePiece.SetParentToFixedContainer();

            poolCakePiecesList[0].SetActive(true);

            poolCakePiecesList.RemoveAt(0);

            stacksActivatedCount++; 

            if (stacksActivatedCount >= _player.GetComponent<PlayerJump>().SuperJumpStacksNumber)
            {
                yield break;
            }

            // Holds the next iteration until the player passes the last built slot.
            while (_player.transform.position.y < lastPosition.y + height + spaceBetweenCakePieces)
            {
                yield return null;
            }
        }
    }
}
