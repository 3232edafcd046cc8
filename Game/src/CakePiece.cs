/*
 * A cake piece that slides sideways toward the stack and stops at its target, where it settles as
 * a fixed layer. If it strikes the player it knocks them off; if it carries a power-up, touching
 * it grants that power-up instead. Update drives the motion each frame: it stashes velocity while
 * gameplay is paused, scales speed by an age-based curve, snaps x to 0 on arrival, and tests
 * overlap with the player by hand alongside the collision callbacks. HitPlayer either uses up
 * invincibility and clears the moving cakes, or ends the run with a fall and the second-chance
 * screen. The static pushed flag, once set, halts every piece's Update.
 */
using System;
using TinyRoar.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CakePiece : MonoBehaviour
{
    public float speed = 2f;
    public PowerUps powerUp;
    public float accelerationDuringSuperJump = 0.05f;
    [HideInInspector] public CakePiecesSpawner cakePiecesSpawner;
    public bool reachedDestination;
    /// <summary>
    /// Static: HitPlayer sets it and every piece checks it, so one hit makes all pieces freeze and
    /// disable themselves on their next Update.
    /// </summary>
    public static bool pushed = false;
    private SpriteRenderer _spriteRenderer;
    private new Rigidbody2D rigidbody2D;
    private new Collider2D collider2D;
    private Transform player;
    private PlayerJump playerJump;
    
    public bool destroying = false;
    public bool grounded;
    public float pieceAge;
    public enum Direction {left, right, undefined};
    public Vector3 destPos;
    public float height = 1f;
    public float width = 1f;
    public float landingSpeed = 1f;
    /// <summary>
    /// Velocity saved while gameplay is not in the Game state, restored on the first Game frame.
    /// </summary>
    private Vector2 tempVelocity;
    public AnimationCurve speedCurveMultiplier;
    public Direction currentDirection;
    public GameObject jumpOnParticleEffect;
    public GameObject explosionParticleEffect;
    public GameObject cakePiecePushed;
    public float startTime;
    public float multiplierSpeed;
    /// <summary>
    /// Compared with the spawner's spawnedCounter during a super jump to tell older pieces from the
    /// newest.
    /// </summary>
    public int spawnedNumber;

    public bool useMultiplierSpeed = true;
    // Start is called before the first frame update
    void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
        rigidbody2D = GetComponent<Rigidbody2D>();
        collider2D = GetComponent<Collider2D>();
        
        // Size comes from the sprite's world bounds, so scale is included; without a
        // SpriteRenderer the default of 1 stays.
        if (_spriteRenderer)
        {
            width = _spriteRenderer.bounds.size.x;
            height = _spriteRenderer.bounds.size.y;
        }

        if (!player && GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        
        playerJump = player.GetComponent<PlayerJump>();        
    }

    void Start()
    {
        // Power-up pieces, and every piece when stackPiecesWillFlyOver is set, aim past the
        // centre: direction left targets x = 5, direction right x = -5. All other pieces target x
        // = 0.
        destPos = ((GameManager.instance.stackPiecesWillFlyOver) || (powerUp != PowerUps.None)) ? new Vector3(currentDirection.Equals(Direction.left) ? 5 : -5, 0, 0) : Vector3.zero;
        // The spawn height becomes the target y, and Update writes it back every frame to pin the
        // piece vertically.
        destPos = new Vector3(destPos.x, transform.position.y, 0);
        
        startTime = Time.time;
    }

    // Update is called once per frame
    void Update()
    {
        // While not in Game, a moving piece's velocity is stashed and zeroed. It is restored only
        // when the piece is back at zero velocity with something stashed.
        if (Singleton<Events>.Instance.GameplayStatus != GameplayStatus.Game)
        {
            if(rigidbody2D.velocity != Vector2.zero)
            {
                tempVelocity = rigidbody2D.velocity;
                rigidbody2D.velocity = Vector2.zero;
            }

            return;
        }
        else
        {
            if(rigidbody2D.velocity == Vector2.zero && tempVelocity != Vector2.zero)
            {
                rigidbody2D.velocity = tempVelocity;          
                tempVelocity = Vector2.zero;
            }
        }
        
        // A stopped, landed or post-hit piece is reparented and disables itself, but the rest of
        // this Update still runs once.
        if (speed <= 0 || reachedDestination || pushed)
        {
            SetParentToFixedContainer();
            DisablePhysics();
            enabled = false;
        }

        if (useMultiplierSpeed)
        {
            // The curve is sampled at seconds since Start. For example, a curve value of 1.5 at 2
            // s makes the piece move at 1.5 times speed at that moment.
            multiplierSpeed = speedCurveMultiplier.Evaluate(Time.time - startTime);
        }
        else
        {
            multiplierSpeed = 1;
        }

        //during a super jump, speed up older pieces the player has already passed
        if (!reachedDestination && PlayerJump.superJumping)
        {
            if(cakePiecesSpawner)
            {
                if(cakePiecesSpawner.lastSpawnedCakePieceObj)
                {
                    if(transform.position.y < cakePiecesSpawner.lastSpawnedCakePieceObj.transform.position.y)
                    {
                        if(cakePiecesSpawner.spawnedCounter > spawnedNumber)
                        {
                            if(player.transform.position.y > transform.position.y)
                            {
                                // Speed is replaced rather than scaled, and the curve multiplier
                                // below still applies on top of it.
                                speed = cakePiecesSpawner.cakeSpeedDuringsuperJump * 2f;
                            }
                        }
                    }
                }
            }
            
        }

        // Direction right moves toward negative x and left toward positive x. For example, speed
        // 2, multiplier 1.5 and direction right give a velocity of (-3, 0).
        rigidbody2D.velocity = new Vector2((currentDirection.Equals(Direction.right) ? -1 : 1) * speed * multiplierSpeed, 0);
        
        Vector3 from = transform.position;
        from.y = destPos.y;
        transform.position = from;
        
        // && binds tighter than ||, so being within 0.05 of destPos.x counts for any piece, while
        // crossing the centre counts only for plain pieces. A power-up piece that arrives is
        // destroyed; Destroy is deferred, so the rest of Update still runs.
        if (Mathf.Abs(transform.localPosition.x - destPos.x) < 0.05f ||
            ((currentDirection.Equals(Direction.right) && (transform.localPosition.x <= 0)) ||
             (currentDirection.Equals(Direction.left) && (transform.localPosition.x >= 0))) && powerUp == PowerUps.None)
        {
            reachedDestination = true;
            if (powerUp != PowerUps.None)
            {
                Destroy(this.gameObject);
            }
            Vector3 position = transform.localPosition;
            position.x = 0;
            transform.localPosition = position;
        }

        // Hits are also found by this manual box test each frame, separately from the collision
        // callbacks.
        if (IsOverlappingPlayer() && powerUp.Equals(PowerUps.None))
        {
            HitPlayer(player.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            if (!powerUp.Equals(PowerUps.None))
            {
                PowerUpsEffect();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (destroying)
        {
            return;
        }
        
        Collider2D otherCollider = collision.collider;
        if (otherCollider.CompareTag("Player"))
        {
            try
            {
                // Only a plain piece hits here, and only when the player is higher than the
                // piece's y plus the spawner's cake height. Any exception, such as one from a
                // missing spawner, is swallowed.
                if (powerUp.Equals(PowerUps.None))
                {
                    if (player.transform.position.y > transform.position.y + cakePiecesSpawner.GetCakeHeight(this.gameObject))
                    {
                        HitPlayer(player.gameObject);
                    }
                }
            }
            catch (Exception)
            {
                //NOOP
            }
        }
        else if (otherCollider.CompareTag("Ground"))
        {
            if (speed <= 0)
            {
                return;
            }

            if (!otherCollider.GetComponent<CakePiece>())
            {
                return;
            }

            if (pieceAge < otherCollider.GetComponent<CakePiece>().pieceAge)
            {
            }
            
            if (otherCollider.GetComponent<CakePiece>().speed <= 0)
            {
            }
        }
    }

    public void SetParentToFixedContainer()
    {
        transform.SetParent(cakePiecesSpawner.fixedCakesContainer);
        // Layer 0 is Unity's Default layer, so the piece leaves whatever layer it moved on.
        gameObject.layer = 0;
    }

    public void FixPosition()
    {
        if (currentDirection.Equals(Direction.right))
        {
            // Clamps only on the side the piece came from. For direction right, x above 0.534
            // becomes 0.533; for direction left, x below -0.534 becomes -0.533. For example, a
            // right piece at 0.8 is set to 0.533.
            if (transform.localPosition.x > 0.534)
            {
                Vector3 localPosition = transform.localPosition;
                localPosition.x = 0.533f;
                transform.localPosition = localPosition;
            }
        }
        else if (currentDirection.Equals(Direction.left))
        {
            if (transform.localPosition.x < -0.534)
            {
                Vector3 localPosition = transform.localPosition;
                localPosition.x = -0.533f;
                transform.localPosition = localPosition;
            }
        }
    }

    public void DisablePhysics()
    {
        // Speed is set to 0 below, so a second call returns early. Once the static pushed flag is
        // set, no piece is frozen here anymore.
        if (pushed || speed <= 0)
        {
            return;
        }

        speed = 0;
        Rigidbody2D rb2d = GetComponent<Rigidbody2D>();
        rb2d.velocity = Vector2.zero;
        // A kinematic body is not moved by gravity or forces, so the landed piece stays where it
        // is.
        rb2d.isKinematic = true;
        FixPosition();
    }
    /// <summary>
    /// Applies the effect of the collected powerup
    /// </summary>
    private void PowerUpsEffect()
    {
        if (powerUp.Equals(PowerUps.None))
        {
            return;
        }
        
        if (MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
        {
            MonoSingleton<SoundManager>.Instance.Play("PowerUpCollect", SoundManager.SoundType.Soundeffect);
        }
        // Power-up values not listed here only play the sound and leave the piece in place.
        switch (powerUp)
        {
            case PowerUps.Invincibility:
                player.GetComponent<PlayerJump>().SetInvincibility(true, false, Direction.right);
                Destroy(gameObject);
                break;
            case PowerUps.SuperJump:
                player.GetComponent<PlayerJump>().SetSuperJump(true);
                Destroy(gameObject);
                break;
        }
    }
    
    public void HitPlayer(GameObject playerObject)
    {
        // Power-up pieces never hit, and a piece already marked destroying cannot hit a second
        // time.
        if (!powerUp.Equals(PowerUps.None) || destroying)
        {
            return;
        }

        DisablePhysics();
        
        PlayerJump playerJump = playerObject.GetComponent<PlayerJump>();
        // The invincible branch uses up invincibility, spawns the pushed-cake visual and clears
        // all moving cakes. It then rewinds the spawner to the last piece jumped on and to the
        // current score. It returns without setting the static pushed flag, so play continues.
        if (playerJump.Invincible)
        {
            Debug.Log("Player invincible hit by cake");
            playerJump.SetInvincibility(false, true, currentDirection);
            _spriteRenderer.color = Color.white;
            destroying = true;
            if (cakePiecePushed)
            {
                Instantiate(cakePiecePushed, transform.position, Quaternion.identity);
            }
            GameManager.instance.DestroyAllMovingCakes();
            cakePiecesSpawner.lastPosition = PlayerJump.lastCakePieceJumpedOn.transform.position;
            cakePiecesSpawner.spawnedCounter = GameManager.instance.currentScore;
            return;
        }
        else
        {
            // Only the first real hit runs the fall sequence; playerJump.pushed keeps a later
            // piece from replaying it.
            if (!playerJump.pushed)
            {
                GameManager.instance.PauseButton.interactable = false;
                if (MonoSingleton<SoundManager>.Instance.AllowSoundeffect)
                {
                    MonoSingleton<SoundManager>.Instance.Play(GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) + "Hit", SoundManager.SoundType.Soundeffect);
                    MonoSingleton<SoundManager>.Instance.Play("SfxHitCake", SoundManager.SoundType.Soundeffect);

                    MonoSingleton<SoundManager>.Instance.Play(GameManager.instance.GetCharacterName(GameManager.instance.selectedCharacter) + "Falling", SoundManager.SoundType.Soundeffect);
                }

                MonoSingleton<SoundManager>.Instance.StopMusic();

                playerJump.SetInvincibility(false, false, Direction.right);
                playerJump.SetSuperJump(false);
                Singleton<Events>.Instance.GameplayStatus = GameplayStatus.Menu;
                playerJump.ShowHitEffect();
                // The player body is released from constraints, made a trigger, given near-zero
                // gravity and drag 1, then sent an impulse of magnitude 0.5 * 2 = 1 along the
                // cake's travel direction.
                Rigidbody2D rb2d = playerObject.GetComponent<Rigidbody2D>();
                rb2d.freezeRotation = false;
                rb2d.constraints = RigidbodyConstraints2D.None;
                playerObject.GetComponent<Collider2D>().isTrigger = true;
                rb2d.gravityScale = 0.01f;
                rb2d.drag = 1;
                rb2d.velocity = Vector2.zero;
                rb2d.AddForce((currentDirection.Equals(Direction.right) ? -1 : 1) * Vector2.right * 0.5f * 2, ForceMode2D.Impulse);
                
                playerJump.SetMirrored(currentDirection.Equals(Direction.right));
                playerObject.GetComponent<Animator>().SetTrigger("Hit");
                // The coroutine runs on this piece's MonoBehaviour and is given this object with a
                // 0.2 argument.
                StartCoroutine(GameManager.instance.ShowSecondChanceScreen(gameObject, 0.2f));

                playerJump.pushed = true;
                
                if (cakePiecePushed)
                {
                    if (!destroying)
                    {
                        Instantiate(cakePiecePushed, transform.position, Quaternion.identity);
                    }
                }
                GetComponent<Collider2D>().isTrigger = true;
            }
        }
        
        // A normal hit reaches this point even when playerJump.pushed was already true; it sets
        // the static flag and stops the spawner from spawning.
        pushed = true;
        if (cakePiecesSpawner)
        {
            if(cakePiecesSpawner.spawn)
            {
                cakePiecesSpawner.spawn = false;
            }
        }

        MonoSingleton<UIManager>.Instance.Switch(Layer.Pause, UIAction.Hide, -1);
    }

    public void ShowJumpOnParticleEffect()
    {
        if (jumpOnParticleEffect)
        {
            jumpOnParticleEffect.SetActive(true);
        }
    }

    public void ShowExplosionEffect()
    {
        if (explosionParticleEffect)
        {
            Instantiate(explosionParticleEffect, transform.position, Quaternion.identity);
        }
    }

    /// <summary>
    /// Determines whether this instance is overlapping player.
    /// </summary>
    /// <returns><c>true</c> if this instance is overlapping player; otherwise, <c>false</c>.</returns>
    public bool IsOverlappingPlayer()
    {
        if (destroying)
        {
            return false;
        }
        if(!player)
        {
            player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        // The player's box comes from its four collision points: width is point two minus point
        // one on x, height is point four minus point one on y.
        float playerWidth = playerJump.collisionPointTwo.transform.position.x - playerJump.collisionPointOne.transform.position.x;
        float playerHeight = playerJump.collisionPointFour.transform.position.y - playerJump.collisionPointOne.transform.position.y;
        bool isPieceHigher = transform.position.y > player.position.y;
        float distX = Mathf.Abs(transform.position.x - player.position.x);
        float distY = Mathf.Abs(transform.position.y - player.position.y);
        // Example: piece width 1 and player width 0.6 overlap on x when distX ≤ 0.8. With piece
        // height 1, a piece below the player's centre needs distY ≤ 0.4, and one above needs distY
        // ≤ playerHeight + 0.5.
        bool overlapping = ((distX <= (width / 2f) + (playerWidth / 2f)) && ((!isPieceHigher && distY <= (height / 2f) - 0.1f) || (isPieceHigher && distY <= playerHeight + (height / 2f))));

        if (powerUp != PowerUps.None && overlapping)
        {
            Debug.Log("overlapping powerup");
        }
        return overlapping;
    }

    void OnDrawGizmos() 
    {

    }
}
