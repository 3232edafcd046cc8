/*
 * Drives the player's vertical movement through static flags that other classes also read:
 * jumping, superJumping and grounded. JumpCall arms a jump only when grounded and not pushed.
 * Update then applies the impulse, starts an AirTime coroutine that removes gravity for a while,
 * and calls CheckGround every frame to detect landing. Landing on a new cake piece adds score, may
 * award coins, and locks the piece into the fixed stack. SetSuperJump launches a rocket, which
 * Rocket moves toward a computed height until it arrives and switches itself off. Invincibility
 * swaps the skeleton skin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using TinyRoar.Framework;
using Random = UnityEngine.Random;

/// <summary>
/// Handles all the character's logic: jump, super jump, landing etc.
/// </summary>
public class PlayerJump : MonoBehaviour
{
    /// <summary>
    /// JumpCall adds this to the current y to get jumpHeightDestPos. The actual rise comes from the
    /// liftOff impulse, not from this height.
    /// </summary>
    public float jumpHeight = 1;
    /// <summary>
    /// Jump and SuperJump both apply this as an upward impulse.
    /// </summary>
    public float liftOff = 1;
    /// <summary>
    /// Jump, AirTime and Rocket restore this gravity after it has been set to zero.
    /// </summary>
    public float gravityScale = 1;
    /// <summary>
    /// AirTime keeps gravity at zero for this many seconds before it sends the player down.
    /// </summary>
    public float airTime = 1;
    public float landingSpeed = 1;

    [HideInInspector] public bool airTimeStarted = false;
    [HideInInspector] public float airTimeStart = 0f;
    /// <summary>
    /// Holds the spawn position, which Awake captures.
    /// </summary>
    [HideInInspector] public Vector3 startPosition;
    
    Rigidbody2D _rigidbody2D;
    Animator _animator;
    /// <summary>
    /// While this is true, JumpCall, AirTime, SetSuperJump and SetInvincibility do nothing, and a
    /// landing does not snap the player's position.
    /// </summary>
    public bool pushed
    {
        get { return _pushed; }
        set { _pushed = value; }
    }
    bool _pushed;
    
    private float currentLiftOffSpeed = 1;
    private float currentLandingSpeed = 1;
    public float accelerationLiftOffMultiplicator = 0.1f;
    public float accelerationLandingMultiplicator = 0.1f;

    public ParticleSystem SweatParticle;
    public ParticleSystem StarsParticle;
    public GameObject RocketEffect;
    public GameObject HelmetEffect;
    public GameObject DoubleCoinsEffect;

    /// <summary>
    /// All instances share this. CheckGround compares each new ground object with it, so score and
    /// landing effects happen only once per piece.
    /// </summary>
    public static GameObject lastCakePieceJumpedOn = null;
    /// <summary>
    /// Awake finds this by object name. Start, the superJump setter and CheckGround dereference it
    /// without checking.
    /// </summary>
    public static CakePiecesSpawner cakeSpawner;
    /// <summary>
    /// JumpCall sets this. CheckGround clears it on landing and the super jump launch clears it
    /// too. The private jumped flag makes Update apply the impulse only once per jump.
    /// </summary>
    public static bool jumping = false;
    public float jumpHeightDestPos = 0;

    /// <summary>
    /// This is true from SetSuperJump until Rocket reaches its target or CheckGround detects a
    /// landing. While it is true, Update moves the player with Rocket and cancels any downward
    /// velocity.
    /// </summary>
    public static bool superJumping = false;
    private float _superJumpHeightDestPos = 0;
    public float superJumpStartTime = 0f;
    /// <summary>
    /// Returns the start-of-game stack count when the super jump began at score 0, and otherwise
    /// the regular count loaded in Awake. The value sets the rocket height, the score bonus and the
    /// camera rocket speed.
    /// </summary>
    public float SuperJumpStacksNumber
    {
        get { return (StartSuperJump) ? GameManager.instance.gameData.superJumpStartStacksNumber : superJumpStacksNumber; }
    }
    private float superJumpStacksNumber = 10;
    public bool Invincible {get; private set;}
    [HideInInspector] public float invincibleDuration = 1;
    [HideInInspector] public int invincibleMaxHits = 1;
    [HideInInspector] public int invincibleCurrentHits = 1;
    private bool _superJump = false;
    /// <summary>
    /// The superJump setter sets this to true when a launch happens at score 0.
    /// </summary>
    public bool StartSuperJump = false;
    private bool superJumped = false;
    public bool superJump
    {
        get { return _superJump; }
        private set
        {
            _superJump = value;
            
            // Setting true runs the whole launch immediately and then stores false again, so the
            // backing field is true only inside this setter. Setting false only clears drag.
            if (value)
            {
                cakeSpawner.spawn = false;
                // This has to be decided before SuperJumpStacksNumber is read below, because that
                // property depends on it.
                StartSuperJump = GameManager.instance.currentScore == 0;
                airTimeStarted = false;
                _rigidbody2D.velocity = Vector2.zero;
                jumping = false;
                jumped = false;
                superJumping = true;
                cakeSpawner.StartCoroutine(cakeSpawner.SpawnCakePiecesDuringSuperJump());
                // The target is the stack count plus 6, times one cake height plus the gap,
                // measured above the player. With height 0.5, gap 0.1 and 10 stacks, the target is
                // y + 0.6 * 16 = y + 9.6.
                _superJumpHeightDestPos = transform.position.y + (cakeSpawner.GetCakeHeight(cakeSpawner.cakePiecesPrefabsObj[0]) + cakeSpawner.spaceBetweenCakePieces) * (SuperJumpStacksNumber + 6);
                if (_animator)
                {
                    _animator.SetTrigger("Jump");
                }

                SuperJump();
                currentLiftOffSpeed = liftOff;
                
                _superJump = false;
            }
            else
            {
                _rigidbody2D.drag = 0;
            }
        }
    }
    
    public Transform collisionPointOne;
    public Transform collisionPointTwo;
    public Transform collisionPointThree;
    public Transform collisionPointFour;

    private GameObject helmetObj;
    private GameObject rocketObj;
    public GameObject hitParticleEffect;
    private bool jumped = false;
    private bool airTimed = false;
    
    public Animator playerMaskAnimator;
    public Rigidbody2D rigidbody2D;
    /// <summary>
    /// Holds the width of the first cake prefab, read in Start. CheckGround uses it to decide the
    /// stagger direction.
    /// </summary>
    private float cakeWidth = 0f;
    /// <summary>
    /// Sets how far inside a cake's half-width a piece's x must reach before the player staggers.
    /// </summary>
    public float cakeStaggerOffset = 0.1f;

    public bool groundedDebug;
    public bool jumpingDebug;
    public bool superJumpingDebug;
    public GameObject lastCakeJumpedOnDebug;
    
    SkeletonAnimator skeletonAnimator;


    /// <summary>
    /// Expects GameManager.instance to exist and the Helmet and Rocket children to be present,
    /// because Transform.Find returns null and .gameObject on null throws.
    /// </summary>
    void Awake()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _animator = GetComponent<Animator>();
        
        if (GameObject.Find("CakePiecesSpawner"))
        {
            cakeSpawner = GameObject.Find("CakePiecesSpawner").GetComponent<CakePiecesSpawner>();
        }

        superJumpStacksNumber = GameManager.instance.gameData.superJumpStacksNumber;
        helmetObj = transform.Find("Helmet").gameObject;
        rocketObj = transform.Find("Rocket").gameObject;
        startPosition = transform.position;
        
        rigidbody2D = GetComponent<Rigidbody2D>();
        skeletonAnimator = GetComponent<SkeletonAnimator>();
    }

    /// <summary>
    /// Start runs after every Awake, so the cakeSpawner found in Awake can be used here. The first
    /// prefab's width serves as the cake width.
    /// </summary>
    void Start()
    {
        cakeWidth = cakeSpawner.GetCakeWidth(cakeSpawner.cakePiecesPrefabsObj[0]);
    }

    /// <summary>
    /// Only arms the jump. It sets jumping and the target height and plays the effects, and leaves
    /// the physics impulse to Update.
    /// </summary>
    public void JumpCall()
    {
        if (grounded && !pushed)
        {
            _animator.SetBool("StaggerLeft", false);
            _animator.SetBool("StaggerRight", false);
            _animator.SetBool("Hooray", false);
            jumpHeightDestPos = transform.position.y + jumpHeight;
            jumping = true;
            SweatParticle.Play();
            
            // The sound name is the character name plus Jump01 or Jump02, chosen at random.
            if(MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
                MonoSingleton<SoundManager>.Instance.Play(GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter)
                    + "Jump" + (Random.Range(0, 2) == 0 ? "01" : "02"),
                    SoundManager.SoundType.Soundeffect);
            if (_animator)
            {
                _animator.SetTrigger("Jump");
                // The integer Random.Range(0, 2) returns 0 or 1, which picks one of two jump
                // animations.
                _animator.SetFloat("JumpType", Random.Range(0, 2));
                // The mask animator is triggered only when it has a controller assigned.
                if(playerMaskAnimator.runtimeAnimatorController)
                    playerMaskAnimator.SetTrigger("Jump");
            }

            currentLiftOffSpeed = liftOff;
            airTimeStarted = false;            
        }
    }

    /// <summary>
    /// Hides the rocket and helmet effects without changing the super jump or invincibility state.
    /// </summary>
    public void DisableEffects()
    {
        RocketEffect.SetActive(false);
        HelmetEffect.SetActive(false);
    }

    /// <summary>
    /// Applies the upward impulse once. jumped stays true until landing, so Update does not apply
    /// it again while jumping is still set.
    /// </summary>
    private void Jump()
    {
        jumped = true;
        _rigidbody2D.gravityScale = gravityScale;
        currentLandingSpeed = 0;
        _rigidbody2D.AddForce(Vector2.up * liftOff, ForceMode2D.Impulse);
    }

    /// <summary>
    /// Adds the floored stack count to the score, so 10.0 adds 10. It also hands the same value to
    /// the camera as its rocket speed.
    /// </summary>
    private void SuperJump()
    {
        superJumped = true;
        _rigidbody2D.velocity = Vector2.zero;
        _rigidbody2D.AddForce(Vector2.up * liftOff, ForceMode2D.Impulse);
        GameManager.instance.currentScore += (int)Mathf.Floor(SuperJumpStacksNumber);
        
        if (MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
        {
            MonoSingleton<SoundManager>.Instance.Play("SfxRocket", SoundManager.SoundType.Soundeffect);
            MonoSingleton<SoundManager>.Instance.Play( GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) + "Rocket01", SoundManager.SoundType.Soundeffect);
        }
            

        Camera.main.GetComponent<CameraFollowPlayer>().RocketSpeed = SuperJumpStacksNumber;
    }

    void Update()
    {
        // During a super jump the rocket moves the transform directly. Any downward velocity is
        // cancelled below so that physics cannot pull the player back.
        if (superJumping)
        {
            Rocket();
        }

        if (_rigidbody2D.velocity.y < 0  && superJumping)
        {
            _rigidbody2D.velocity = Vector2.zero;
        }

        // The jump waits while any cake piece is being pushed (the static CakePiece.pushed), then
        // fires once.
        if (jumping && !CakePiece.pushed && !jumped)
        {
            Jump();
        }
        
        // By operator precedence this reads as (!jumping && !superJumping) || velocity.y <= 0. So
        // the falling animation and air time are evaluated when the player is idle or not moving
        // up.
        if (!jumping && !superJumping || _rigidbody2D.velocity.y <= 0)
        {
            _animator.SetBool("Falling", !grounded);

            // airTimed stops a second AirTime coroutine from starting until CheckGround clears it
            // on landing.
            if (!grounded && !airTimed)
            {
                StartCoroutine(AirTime());
            }
        }
        
        // The ground check runs last, so a landing resets the flags after this frame's jump logic.
        CheckGround();
    }

    /// <summary>
    /// Turns gravity off for airTime seconds, then gives a small downward velocity and restores
    /// gravity. It is skipped when pushed, and abandoned if a super jump started during the wait.
    /// </summary>
    private IEnumerator AirTime()
    {
        if (!pushed)
        {
            airTimed = true;
            _rigidbody2D.gravityScale = 0;
            yield return new WaitForSeconds(airTime);

            if (superJumping)
                yield break;
        
            _rigidbody2D.velocity = new Vector2(0, -0.8f);
            _rigidbody2D.gravityScale = gravityScale;
        }
    }

    /// <summary>
    /// Flips the Spine skeleton horizontally.
    /// </summary>
    public void SetMirrored(bool state)
    {
        skeletonAnimator.skeleton.flipX = state;
    }
    
    /// <summary>
    /// Casts two downward rays 0.1 to each side of the pivot, plus one ray to each side at a height
    /// of 0.1. A downward hit on a Ground-tagged collider with no side contact counts as a landing.
    /// A side contact instead makes that cake piece hit the player.
    /// </summary>
    private void CheckGround()
    {
        Vector3 groundCheckOffsetOne = Vector3.zero;
        groundCheckOffsetOne.x = 0.1f;
        
        float raycastGroundCheckMaxDistance = 0.09f;
        float raycastSideCheckMaxDistance = 0.15f;
        Vector3 raycastSideCheckOffset = Vector3.zero;
        raycastSideCheckOffset.x = -0.15f;
        raycastSideCheckOffset.y = 0.1f;
        Vector3 raycastReverseSideCheckOffset = Vector3.zero;
        raycastReverseSideCheckOffset.x = 0.15f;
        raycastReverseSideCheckOffset.y = 0.1f;
        
        // Masks every layer except PushedCake, so a piece being pushed is neither ground nor a
        // side obstacle.
        int groundLayerMask = ~(1 << LayerMask.NameToLayer("PushedCake"));
        
        RaycastHit2D raycastGroundCheckOne = Physics2D.Raycast(transform.position + groundCheckOffsetOne, Vector2.down, raycastGroundCheckMaxDistance, groundLayerMask);
        RaycastHit2D raycastGroundCheckTwo = Physics2D.Raycast(transform.position - groundCheckOffsetOne, Vector2.down, raycastGroundCheckMaxDistance, groundLayerMask);
        RaycastHit2D raycastRightCheck = Physics2D.Raycast(transform.position + raycastReverseSideCheckOffset, Vector2.right, raycastSideCheckMaxDistance, groundLayerMask);
        RaycastHit2D raycastLeftCheck = Physics2D.Raycast(transform.position + raycastSideCheckOffset, Vector2.left, raycastSideCheckMaxDistance, groundLayerMask);

        bool collisionDetectedLeft = raycastLeftCheck.collider && raycastLeftCheck.collider.CompareTag("Ground");
        bool collisionDetectedRight = raycastRightCheck.collider && raycastRightCheck.collider.CompareTag("Ground");
        
        if ((raycastGroundCheckOne.collider && raycastGroundCheckOne.collider.CompareTag("Ground"))
            || (raycastGroundCheckTwo.collider && raycastGroundCheckTwo.collider.CompareTag("Ground")))
        {
            // A side contact overrides ground contact. Control then falls through to the side-hit
            // handling instead of landing.
            if (!collisionDetectedLeft && !collisionDetectedRight)
            {
                // State is reset only while the player is not moving up, so rays that touch a
                // piece during lift-off do not cancel the jump.
                if (_rigidbody2D.velocity.y <= 0)
                {
                    superJumping = false;
                    jumping = false;
                    jumped = false;
                    airTimed = false;
                    superJumped = false;

                    if (!pushed)
                    {
                        _rigidbody2D.gravityScale = 0;
                        _rigidbody2D.velocity = Vector2.zero;
                        
                        Vector3 position = transform.position;
                        // Landing also recentres x to 0.
                        position.x = 0;
                        
                        if (raycastGroundCheckOne.collider)
                        {
                            // Snaps y above the hit point by a quarter of the ray length, 0.09 / 4
                            // = 0.0225, so the downward rays still reach the ground on the next
                            // frame.
                            position.y = raycastGroundCheckOne.point.y + raycastGroundCheckMaxDistance / 4;
                        }
                        else if(raycastGroundCheckTwo.collider)
                        {
                            position.y = raycastGroundCheckTwo.point.y + raycastGroundCheckMaxDistance / 4;
                        }
                        
                        transform.position = position;
                    }
                }
                
                //do nothing if it's already this piece
                GameObject beforeLastCakePieceJumpedOn = lastCakePieceJumpedOn;
                
                //collider is not null
                lastCakePieceJumpedOn =
                    raycastGroundCheckOne.collider ? raycastGroundCheckOne.collider.gameObject : raycastGroundCheckTwo.collider.gameObject;
                
                //collider might be a platform, a piece or anything else
                CakePiece cakePieceCheck = lastCakePieceJumpedOn.GetComponent<CakePiece>();
                
                //if it is a piece
                if (cakePieceCheck)
                {
                    //we are on top of it
                    if (transform.position.y > lastCakePieceJumpedOn.transform.position.y + cakePieceCheck.height / 2 - 0.025f)
                    {
                        //designate the movement direction (left/right)
                        if (_animator.GetCurrentAnimatorStateInfo(0).IsName("PlayerFalling"))
                        {
                            // Stagger is decided only while the PlayerFalling state is playing on
                            // layer 0.
                            if (lastCakePieceJumpedOn && lastCakePieceJumpedOn.GetComponent<CakePiece>())
                            {
                                // The stagger side depends on how far the piece sits off centre.
                                // With cakeWidth 1 and offset 0.1, x >= 0.4 staggers left, x <=
                                // -0.4 staggers right, and anything in between clears both.
                                if (lastCakePieceJumpedOn.transform.position.x >= cakeWidth / 2 - cakeStaggerOffset)
                                {
                                    // The bool check means the sweat and the Wow sound play only
                                    // on the first frame of a stagger.
                                    if (!_animator.GetBool("StaggerLeft"))
                                    {
                                        _animator.SetBool("StaggerLeft", true);
                                        SweatParticle.Play();
                                        MonoSingleton<SoundManager>.Instance.Play(GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) +
                                                                                  "Wow0" + Random.Range(1, 3), SoundManager.SoundType.Soundeffect);
                                    }
                                }
                                else if (lastCakePieceJumpedOn.transform.position.x <= -(cakeWidth / 2 - cakeStaggerOffset))
                                {
                                    if (!_animator.GetBool("StaggerRight"))
                                    {
                                        _animator.SetBool("StaggerRight", true);
                                        SweatParticle.Play();
                                        MonoSingleton<SoundManager>.Instance.Play(GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) +
                                                                    "Wow0" + Random.Range(1, 3), SoundManager.SoundType.Soundeffect);
                                    }
                                }
                                else
                                {
                                    _animator.SetBool("StaggerLeft", false);
                                    _animator.SetBool("StaggerRight", false);
                                }
                            }
                            else
                            {
                                _animator.SetBool("StaggerLeft", false);
                                _animator.SetBool("StaggerRight", false);
                            }
                        }
                        
                        // This runs once per distinct piece. Standing on the same piece in later
                        // frames skips the block.
                        if (lastCakePieceJumpedOn != beforeLastCakePieceJumpedOn)
                        {
                            if(MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
                                MonoSingleton<SoundManager>.Instance.Play("SfxLandingCake0" + Random.Range(1, 3),
                                    SoundManager.SoundType.Soundeffect);
                            lastCakePieceJumpedOn.GetComponent<CakePiece>().ShowJumpOnParticleEffect();
                            lastCakePieceJumpedOn.transform.Find("Cake").GetComponent<Animator>().enabled = true;
                            GameManager.instance.currentScore++;
                            
                            // A piece that reached its destination counts as a perfect landing,
                            // which triggers the celebration, the coin counter animation and
                            // coins.
                            if (lastCakePieceJumpedOn.GetComponent<CakePiece>().reachedDestination)
                            {
                                _animator.Play("hooray", 1);
                                GameObject.Find("Ingame").transform.Find("Container").Find("TopBarBackground").Find("CoinCounter")
                                    .GetComponent<Animator>().SetTrigger("CoinCounter");
                                if (MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
                                {
                                    MonoSingleton<SoundManager>.Instance.Play( GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) +
                                                "Happy0" + Random.Range(1, 5), SoundManager.SoundType.Soundeffect);
                                    MonoSingleton<SoundManager>.Instance.PlaySound("SfxCoin0" + Random.Range(1, 3), 
                                        SoundManager.SoundType.Soundeffect, false, 0.5f, 1);
                                }
                                
                                // Double coins gives 2 instead of 1. The amount is added to both
                                // the total and this round's count.
                                int earnedCoins = GameManager.instance.doubleCoinsEnabled ? 2 : 1;
                                DoubleCoinsEffect.SetActive(GameManager.instance.doubleCoinsEnabled);
                                
                                GameManager.instance.currentCoins += earnedCoins;
                                GameManager.instance.currentCoinsPerRound += earnedCoins;
                                transform.Find("Coin").gameObject.SetActive(true);
                                lastCakePieceJumpedOn.transform.Find("Perfect").gameObject.SetActive(true);

                                // Walks the fixed stack from the last child backward. It shows
                                // Perfect on each consecutive perfect piece and stops at the first
                                // piece that is not perfect.
                                for (int i = cakeSpawner.fixedCakesContainer.childCount - 1; i >= 0; i--)
                                {
                                    CakePiece cake = cakeSpawner.fixedCakesContainer.GetChild(i).GetComponent<CakePiece>();
                                    if (cake.reachedDestination)
                                    {
                                        cake.transform.Find("Perfect").gameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        
                        //fix position in case it was spawned with a slight offset and physics disabled
                        lastCakePieceJumpedOn.GetComponent<CakePiece>().FixPosition();
                        
                        // Freezes the piece and moves it into the fixed container, so it becomes
                        // part of the stack.
                        lastCakePieceJumpedOn.GetComponent<CakePiece>().DisablePhysics();
                        lastCakePieceJumpedOn.GetComponent<CakePiece>().SetParentToFixedContainer();
                    }
                }
                // Any downward ground hit without side contact sets grounded here, even while the
                // player is rising, and turns spawning back on.
                grounded = true;
                if (!cakeSpawner.spawn)
                {
                    cakeSpawner.spawn = true;
                }
                return;
            }
        }

        
        // Check 2 side raycast to destroy the cake piece if it hits by performing a raycast
        try
        {
            // When both sides touch, only the left piece is hit. The destroying flag stops a piece
            // from hitting the player twice.
            if (collisionDetectedLeft)
            {
                if (!raycastLeftCheck.collider.GetComponent<CakePiece>().destroying)
                {
                    raycastLeftCheck.collider.GetComponent<CakePiece>().HitPlayer(gameObject);
                    grounded = false;
                    return;
                }
            }
            else if(collisionDetectedRight)
            {
                if (!raycastRightCheck.collider.GetComponent<CakePiece>().destroying)
                {
                    raycastRightCheck.collider.GetComponent<CakePiece>().HitPlayer(gameObject);
                    grounded = false;
                    return;
                }
            }
        }
        catch (Exception e) { }

        grounded = false;
    }

    /// <summary>
    /// Other classes share this flag. It starts true and CheckGround rewrites it every frame.
    /// </summary>
    public static bool grounded = true;

    /// <summary>
    /// Moves straight toward x = 0 at the target height at 7 units per second, ignoring physics. On
    /// arrival it restores gravity and calls SetSuperJump(false) to hide the rocket.
    /// </summary>
    private void Rocket()
    {
        Vector3 destinationPosition = new Vector3(0, _superJumpHeightDestPos, 0);
        transform.position = Vector3.MoveTowards(transform.position, destinationPosition, Time.deltaTime * 7);
        
        if (transform.position.y - destinationPosition.y >= 0)
        {
            print("arrived at destination");
            superJumping = false;
            superJumped = false;
            _rigidbody2D.gravityScale = gravityScale;
            SetSuperJump(false);
        }
    }

    private void Falling()
    {
        if (!grounded && !jumping && !superJumping && !CakePiece.pushed)
        {
            Vector3 destinationPosition = transform.position - new Vector3(0, 0.1f, 0);
            
            //land on the last spawned piece if it is under the player
            if (cakeSpawner.lastSpawnedCakePieceObj)
            {
                if (Mathf.Abs(transform.position.x - cakeSpawner.lastSpawnedCakePieceObj.transform.position.x) <=
                    cakeSpawner.lastSpawnedCakePieceObj.GetComponent<SpriteRenderer>().bounds.size.x / 2)
                {
                    destinationPosition = new Vector3(
                        0,
                        cakeSpawner.lastSpawnedCakePieceObj.transform.position.y +
                        cakeSpawner.GetCakeHeight(cakeSpawner.lastSpawnedCakePieceObj) / 2 - 0.3f,
                        0);
                }
            }
            
            currentLandingSpeed += accelerationLandingMultiplicator;
            float landingSpeedVal = Mathf.Clamp(currentLandingSpeed, 0, landingSpeed);
            transform.position = Vector3.MoveTowards(transform.position, destinationPosition, 
                Time.fixedDeltaTime * landingSpeedVal);
        }
    }

    #region public

    /// <summary>
    /// Does nothing while pushed. Spawning pauses here until the next landing turns it back on.
    /// Assigning superJump runs the launch before superJumping and the rocket visuals are updated.
    /// </summary>
    public void SetSuperJump(bool active)
    {
        if(pushed)
            return;
        cakeSpawner.spawn = false;
        superJump = active;
        superJumping  = active;
        superJumpStartTime = Time.time;
        rocketObj.SetActive(active);
        RocketEffect.SetActive(active);
    }

    /// <summary>
    /// Launch invincibility and change character's head
    /// </summary>
    public void SetInvincibility(bool active, bool showHelmetAnimation = false, CakePiece.Direction hitDirection = CakePiece.Direction.right)
    {
        if(pushed)
            return;
        
        // Turning invincibility off restores the skin for the selected character's selected cloth.
        // This happens only when invincibility was actually on.
        if (Invincible && !active)
        {
            //back to default look
            int selectedCloth = GameManager.instance.selectedCloth;
            int selectedCharId = GameManager.instance.selectedCharacter;
            var skin = GameManager.instance.unlockedCharacters[selectedCharId].availableClothes[selectedCloth].clothesName;
        
            skeletonAnimator.skeleton.SetSkin(skin);
            skeletonAnimator.skeleton.SetSlotsToSetupPose();
        }
        
        _animator.SetBool("Falling", false);
        Invincible = active;
        // Any call that gets past the pushed check also makes the spawner skip its delay.
        cakeSpawner.noDelayOnSpawner = true;
        cakeSpawner.startSpawnTimeAfterPowerUpSpawned = 0f;
        
        if (active)
        {
            // Character 0 uses a differently cased helmet skin name.
            if (GameManager.instance.selectedCharacter == 0)
            {
                skeletonAnimator.skeleton.SetSkin("ITEM_Helmet");
            }
            else
            {
                skeletonAnimator.skeleton.SetSkin("ITEM_helmet");
            }
            skeletonAnimator.skeleton.SetSlotsToSetupPose();
        }
        else if (showHelmetAnimation)
        {
            helmetObj.SetActive(true);

            // A hit from the right plays HelmetDestroyLeft and a hit from the left plays
            // HelmetDestroyRight.
            if (hitDirection.Equals(CakePiece.Direction.right))
            {
                helmetObj.GetComponent<Animator>().Play("HelmetDestroyLeft");
            }
            else
            {
                helmetObj.GetComponent<Animator>().Play("HelmetDestroyRight");
            }

            // Switching the effect off and then on restarts it even if it was already active.
            HelmetEffect.SetActive(false);
            HelmetEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Spawns the optional hit prefab half a unit above the player and always plays the stars
    /// particles.
    /// </summary>
    public void ShowHitEffect()
    {
        if (hitParticleEffect)
        {
            Instantiate(hitParticleEffect, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
        }
        StarsParticle.Play();
    }

    #endregion public
}
