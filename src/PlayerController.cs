/*
 * Drives a 2D platformer character. FixedUpdate sets horizontal speed and variable-height jumps on
 * the Rigidbody2D. Update counts down short buffers for jump presses and ground contact, which
 * handleJumps uses. Touching an enemy hides the player and marks it dead; after spawnCooldown,
 * startSpawn moves it back to its start position and begins a grow-in that pauses horizontal
 * movement. Portal and exit triggers start a shrink animation that Update steps each frame:
 * portals then move the player to the target portal, while the exit (once five cards are
 * collected) starts the outro slides, whose final fade-out loads the next scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Start overwrites any inspector value with the object tagged GameManager. OnTriggerStay2D
    /// reads the card count from its Manager component.
    /// </summary>
    public GameObject gameManager;

    // constant to controll character fluidity
    private float jumpAirBag = 0.1f;
    /// <summary>
    /// Seconds a jump is still allowed after ground contact ends. Together with the 0.1 s press
    /// buffer, a jump pressed up to 0.1 s before landing, or up to 0.075 s after walking off an
    /// edge, still fires.
    /// </summary>
    private float groundedAirBag = 0.075f;

    /// <summary>
    /// Minimum seconds between portal entries. Inside this window, OnTriggerStay2D finishes the
    /// current teleport instead of starting a new one.
    /// </summary>
    private float teleportCooldown = 2f;

    // speed of mouvement
    public float speed;
    // force of jump
    public float jumpForce;

    /// <summary>
    /// Grow-in length in seconds and the scale it reaches. For example, 0.15 s in gives 0.15 / 0.3
    /// × 0.7 = 0.35.
    /// </summary>
    private float appearTime = 0.3f;
    private float playerMaxScale = 0.7f;


    // variable to store movement
    private float moveInput;
    // access of object rigidbody
    private Rigidbody2D rigidbody;
    private SpriteRenderer spriteRenderer;
    // keep track if the character is facingRight or not
    private bool facingRight;

    // for OverlapCircle
    public Transform groundCheck;
    public float checkRadius;
    // layerMask to define was consider ground
    public LayerMask defineGround;
    // to keep track if character is on the ground
    private bool isGrounded;

    // jump higher
    public float jumpTime;
    /// <summary>
    /// Seconds left during which holding the jump key keeps reapplying jumpForce.
    /// </summary>
    private float jumpTimeCounter;
    private bool isJumping;

    // controll for fluid jumps
    private float jumpAirBagTimer;
    private float groundedAirBagTimer;

    /// <summary>
    /// Starts at zero, so no portal entry can start until Time.time passes teleportCooldown.
    /// </summary>
    private float lastTeleportedAt;

    /// <summary>
    /// Starts at zero, so the grow-in also runs while Time.time is below appearTime.
    /// </summary>
    private float startedAppearingAt;

    private bool isDead;
    private float diedAt;

    /// <summary>
    /// Seconds the player stays dead before Update respawns it.
    /// </summary>
    private float spawnCooldown = 1f;

    private bool isShrinking;

    private Vector2 shrinkingStartPos = new Vector2(0f, 0f);

    private Vector2 shrinkingEndPos = new Vector2(0f, 0f);

    /// <summary>
    /// shrinkStep stops at 90% of this, which is 0.36 s.
    /// </summary>
    private float shrinkingTime = 0.4f;

    /// <summary>
    /// False from portal entry until the player is moved to the target portal. This stops the move
    /// from repeating on every trigger step.
    /// </summary>
    private bool didTeleport;
    private float shrinkingStartedAt;

    /// <summary>
    /// FixedUpdate recomputes this on every physics step.
    /// </summary>
    private bool pauseMovement;

    /// <summary>
    /// Set when the exit is entered. It blocks a second exit trigger and makes Update watch the
    /// outro.
    /// </summary>
    private bool isExiting;

    private Vector3 spawnPos;

    //// variables for particle system
    public ParticleSystem blood;


    void Start()
    {
        // Captured before anything moves the player, so every respawn returns here.
        spawnPos = transform.position;

        gameManager = GameObject.FindGameObjectWithTag("GameManager");
        rigidbody = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        facingRight = true;

        gameObject.SetActive(true);

        gameObject.transform.GetComponent<SpriteRenderer>().enabled = true;

        // Child index 2 is toggled along with the sprite on death, shrink and respawn.
        gameObject.transform.GetChild(2).gameObject.SetActive(true);
    }

    /// <summary>
    /// Physics step first checks the respawn grow-in; while it runs or the player is dead,
    /// horizontal speed is zeroed but gravity still applies, so the player can fall while appearing.
    /// </summary>
    void FixedUpdate() {
        // recalculateSelfSize comes first in the || so it runs on every step, even while dead.
        pauseMovement = recalculateSelfSize() || isDead;
        if (pauseMovement) {
            rigidbody.velocity = new Vector2(0f, rigidbody.velocity.y);
            return;
        }
        handleMovement();
        handleJumps();
    }

    /// <summary>
    /// Returns true while less than appearTime has passed since startedAppearingAt, scaling
    /// linearly from 0 toward playerMaxScale. Afterwards it returns false and leaves the scale
    /// untouched.
    /// </summary>
    bool recalculateSelfSize() {
        float timeSinceAppearStart = Time.time - startedAppearingAt;
        if (timeSinceAppearStart < appearTime) {
            float newScale = timeSinceAppearStart / appearTime * playerMaxScale;
            gameObject.transform.localScale = new Vector3(newScale, newScale, 1.0f);
            return true;
        }
        return false;
    }

    /// <summary>
    /// isGrounded is sampled only here, inside the physics step, and Update reads it to refresh the
    /// grounded buffer. It is not refreshed while movement is paused.
    /// </summary>
    void handleMovement() {
        // store if character is touching the ground
        isGrounded = Physics2D.OverlapCircle(groundCheck.position, checkRadius, defineGround);

        
        // if moving using keys, speed is maximum
        if (Input.GetAxisRaw("Horizontal") != 0f) {
            // variable to store the side, being :positive - right, negative - left
            moveInput = Input.GetAxis("Horizontal");
        } else {
            // if it doesn't moving sideways, caracter slowly stop
            moveInput = Input.GetAxis("Horizontal")*0.2f;
        }

        // move the object sideways, by the moveInput value
        // keep the current vertical velocity
        rigidbody.velocity = new Vector2(moveInput * speed, rigidbody.velocity.y);
        
        // check if should flip for moving to the other side
        if ((facingRight) && (moveInput < 0)) {
            facingRight = false;
        } else if ((!facingRight) && (moveInput > 0)) {
            facingRight = true;
        }
    }

    /// <summary>
    /// A jump starts only if the key was pressed within the last 0.1 s and the player was grounded
    /// within the last 0.075 s. Zeroing both timers stops one press from starting two jumps.
    /// Holding the key then reapplies jumpForce each step for up to jumpTime seconds.
    /// Time.deltaTime here is the fixed step because this runs from FixedUpdate.
    /// </summary>
    void handleJumps() {
        // if jump is pressed
        if (jumpAirBagTimer > 0 && groundedAirBagTimer > 0) {
            jumpAirBagTimer = 0;
            groundedAirBagTimer = 0;
            isJumping = true;
            jumpTimeCounter = jumpTime;
            rigidbody.velocity = new Vector2(rigidbody.velocity.x, jumpForce);
        }

        // if key still pressed, continue to jump
        if ((Input.GetKey(KeyCode.UpArrow) || Input.GetKey("w"))) {
            if (isJumping) {
                if(jumpTimeCounter > 0) {
                    rigidbody.velocity = new Vector2(rigidbody.velocity.x, jumpForce);
                    jumpTimeCounter -= Time.deltaTime;
                } else {
                    isJumping = false;
                }
            }
        }

        // stop jumping if key is released
        if (!Input.GetKey(KeyCode.UpArrow) && !Input.GetKey("w")) {
            isJumping = false;
        }

    }

    void Update() {
        if (isShrinking) {
            shrinkStep();
        }

        // The length check guards the single-object lookup against null. The outro deactivates
        // itself after its fade, so this only passes during that fade.
        if ( isExiting && GameObject.FindGameObjectsWithTag("OutroDisplayer").Length != 0 && GameObject.FindGameObjectWithTag("OutroDisplayer").GetComponent<SlideDisplayer>().finalFadeOut ) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }

        // Respawns once spawnCooldown seconds have passed since death.
        if (isDead && Time.time - diedAt > spawnCooldown) {
            startSpawn();
        }

        // allow air bag for jumps
        jumpAirBagTimer -= Time.deltaTime;
        groundedAirBagTimer -= Time.deltaTime;

        // remember the jump key press for a short time
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown("w")) {
            jumpAirBagTimer = jumpAirBag;
        }

        // airBag doesnt add to way down
        if (isGrounded)
            groundedAirBagTimer = groundedAirBag;
    }

    ///// SPAWN
    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.collider.tag == "Enemy") {
            blood.Play();
            gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            gameObject.transform.GetComponent<SpriteRenderer>().enabled = false;

            gameObject.transform.GetChild(2).gameObject.SetActive(false);
            isDead = true;
            diedAt = Time.time;
            pauseMovement = true;
            return;
        }

        // Parenting to a moving base makes the player follow the base's transform.
        MovementBase movementBase = findMovementBase(collision);

        if (movementBase && movementBase.moving) {
            gameObject.transform.parent = movementBase.gameObject.transform;
        }
    }

    /// <summary>
    /// Unparents only when the base is still moving at the moment of exit.
    /// </summary>
    void OnCollisionExit2D(Collision2D collision) {
        
        MovementBase movementBase = findMovementBase(collision);

        if (movementBase && movementBase.moving) {
            gameObject.transform.parent = null;
        }
    }

    /// <summary>
    /// Looks on the touched collider's object, then on its direct parent. Returns null if neither
    /// has a MovementBase.
    /// </summary>
    MovementBase findMovementBase(Collision2D collision) {
        MovementBase movementBase = collision.collider.gameObject.GetComponent<MovementBase>();
        Transform parent = collision.collider.gameObject.transform.parent;
        if (!movementBase && parent != null) {
            movementBase = parent.gameObject.GetComponent<MovementBase>();
        }
        return movementBase;
    }

    /// <summary>
    /// Death left the scale at zero, so the grow-in starting here scales the player up from nothing
    /// at spawnPos.
    /// </summary>
    void startSpawn() {
        gameObject.SetActive(true);

        gameObject.transform.GetComponent<SpriteRenderer>().enabled = true;

        gameObject.transform.GetChild(2).gameObject.SetActive(true);

        isDead = false;
        gameObject.transform.position = spawnPos;

        startedAppearingAt = Time.time;
        pauseMovement = true;
    }

    ///// OTHER
    void OnTriggerStay2D(Collider2D other) {
        if (other.tag == "Portal") {
            if (Time.time - lastTeleportedAt > teleportCooldown) {
                lastTeleportedAt = Time.time;
                shrink(gameObject.transform.position, other.transform.position);
                didTeleport = false;
                gameObject.GetComponent<Rigidbody2D>().gravityScale = 0f;
                gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(0f, 0f, 0f);
                pauseMovement = true;
            } else {
                if (!didTeleport) {
                    gameObject.GetComponent<Rigidbody2D>().velocity = new Vector3(0f, 0f, 0f);
                }
                if (!isShrinking && !didTeleport) {
                    GameObject portal = other.GetComponent<PortalScript>().targetPortal;
                    gameObject.transform.position = portal.transform.position;
                    gameObject.transform.localScale = new Vector3(1, 1, 1);
                    gameObject.GetComponent<Rigidbody2D>().gravityScale = 3.5f;
                    startedAppearingAt = Time.time;
                    didTeleport = true;
                }
            }
        }

        // Requires exactly five collected cards. Init(false) makes the outro fade in its first
        // slide rather than showing it at once.
        if (other.tag == "Exit" && (!isExiting && gameManager.GetComponent<Manager>().cardsCollected == 5) ) {
            GameObject.FindGameObjectWithTag("OutroDisplayer").GetComponent<SlideDisplayer>().Init(false);
            isExiting = true;
            shrink(gameObject.transform.position, other.transform.position);
        }
    }

    /// <summary>
    /// Child 2 stays hidden until shrinkStep reaches its end.
    /// </summary>
    void shrink(Vector2 start, Vector2 end) {
        gameObject.transform.GetChild(2).gameObject.SetActive(false);
        isShrinking = true;
        shrinkingStartedAt = Time.time;
        shrinkingStartPos = start;
        shrinkingEndPos = end;
    }

    /// <summary>
    /// factor is elapsed time / 0.4. At 0.2 s it is 0.5: scale 0.5, halfway between the points,
    /// rotation about 35°. At factor 0.9 it snaps to the end position, resets the rotation and
    /// leaves the scale at its last value.
    /// </summary>
    void shrinkStep() {
        float factor = ((Time.time - shrinkingStartedAt)/shrinkingTime);
        if (factor >= 0.9) {
            isShrinking = false;
            gameObject.transform.GetChild(2).gameObject.SetActive(true);
            gameObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            gameObject.transform.position = shrinkingEndPos;
            return;
        }
        // The two-argument Vector3 leaves z at 0.
        gameObject.transform.localScale = new Vector3(
            1f - factor,
            1f - factor
        );
        gameObject.transform.position = Vector2.Lerp(
            shrinkingStartPos,
            shrinkingEndPos,
            factor
        );
        gameObject.transform.eulerAngles = Vector3.Lerp(
            new Vector3(0.05f, 0.05f, 0.05f),
            new Vector3(0f, 0f, 70f),
            factor
        );
    }
}
