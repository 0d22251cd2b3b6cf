/*
 * Moves a Rigidbody player by writing its velocity directly each frame and applies its own
 * gravity. It also tracks the ground, knockback and a short hurt window, and picks sprite
 * animations. Update runs in a fixed order: read input, test for ground, build velocity, then
 * visuals. Because of that order, movement always uses the ground state found in the same frame.
 * Other objects change the state through PuedeMoverse, EstablecerEmpuje, EstablecerEmpujeDireccion
 * and Hurt, and Input System callbacks drive Jump and Pause.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerController : MonoBehaviour
{
    private bool estaSiendoEmpujado;

    private Rigidbody rb;

    //VISUAL
    private Animator anim;
    private SpriteRenderer sr;

    //Input
    private PlayerInput playerInput;
    private Vector2 input;

    /// <summary>
    /// When false, horizontal velocity is zeroed and ManageAnimations stops choosing clips, so the
    /// last clip, or one started through PlayAnimation, keeps playing.
    /// </summary>
    public bool PuedeMoverse { get; set; } = true;

    private bool lookBack;

    /// <summary>
    /// Set to the spawn position in Start; public so other code can move it.
    /// </summary>
    public Vector3 playerRespawnPoint;

    //BASIC MOVEMENT
    [Header("Basic Movement")]
    [SerializeField] private float moveSpeed = 8f; //velocidad en eje x y z
    [SerializeField] private float jumpSpeed = 8f; //velocidad en eje y
    [SerializeField] private float gravity = 1f;
    [SerializeField] private float fallGravityMult = 3f;
    [SerializeField] private float maxFallSpeed = 30f;

    //Ground check
    [Header("Ground Check")]
    [SerializeField] private Transform groundCheck;
    [SerializeField] private float groundCheckRadius = 0.2f;
    [SerializeField] private LayerMask groundLayer;
    [SerializeField] private LayerMask groundWhenHurtLayer;
    private bool isGrounded;
    /// <summary>
    /// Keeps the last ground object that was touched even while airborne, so PlayStepSound reads
    /// the surface from before a jump.
    /// </summary>
    private GameObject currentGround;

    //Hurt
    [Header("Hurt")]
    [SerializeField] private float hurtTime = 0.3f;
    private float hurtTimer = 0;

    //Sounds
    [Header("Sounds")]
    [SerializeField] private AudioClip JumpSound;
    [SerializeField] private AudioClip[] GrassStepSounds;
    [SerializeField] private AudioClip[] BrickStepSounds;



    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        sr = GetComponent<SpriteRenderer>();
        playerInput = GetComponent<PlayerInput>();
        playerRespawnPoint = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        ManageInputs();
        CheckPlayerLocation();
        GeneralMovement();
        Visuals();
        ManageTimer();
    }

    private void CheckPlayerLocation()
    {        
        // While hurt, a separate layer mask decides what counts as ground.
        Collider[] hitColliders = Physics.OverlapSphere(groundCheck.position, groundCheckRadius, hurtTimer <= 0 ? groundLayer : groundWhenHurtLayer);
        isGrounded = hitColliders.Length > 0;
        if (isGrounded)
        {
            currentGround = hitColliders[0].gameObject;
        }
    }
    private void GeneralMovement()
    {
        Vector3 newVelocity = rb.linearVelocity;
        float gravityForce;
        if (!PuedeMoverse)
        {
            newVelocity.x = 0;
            newVelocity.z = 0;
        }
        else
        {
            // Input is normalized, so any stick tilt gives full speed: input (0.3,0) with
            // moveSpeed 8 becomes 8 on X, or 9.6 in the air because of the 1.2 factor.
            Vector2 inputValue = input.normalized * moveSpeed * (isGrounded ? 1f : 1.2f);
            if (!estaSiendoEmpujado && hurtTimer <= 0)
            {
                newVelocity.x = inputValue.x;
                newVelocity.z = inputValue.y;
            }
            else if (isGrounded)
            {
                // While pushed or hurt, input is ignored; on the ground, horizontal speed decays
                // by 10% per frame, and in the air the knockback velocity is kept.
                newVelocity.x = 0.9f * newVelocity.x;
                newVelocity.z = 0.9f * newVelocity.z;
            }
        }
        // Scaled by 60 × deltaTime so that the pull is per second: with gravity 1, 1 is taken from
        // vertical speed each second-sixtieth while rising and 3 while falling, which gives a
        // faster fall.
        gravityForce = -(newVelocity.y < 0 ? fallGravityMult : 1) * gravity * 60 * Time.deltaTime;
        // Downward speed is capped at maxFallSpeed; the upper bound of 1000 keeps upward speed
        // effectively free.
        newVelocity.y = System.Math.Clamp(rb.linearVelocity.y + gravityForce, -maxFallSpeed, 1000);

        rb.linearVelocity = newVelocity;
    }

    private void Visuals()
    {
        if (PuedeMoverse)
        {
            //Gira si necesario
            if (rb.linearVelocity.x > 0)
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else if (rb.linearVelocity.x < 0)
            {
                // Faces left by turning 180° around Y rather than flipping the sprite.
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            if (rb.linearVelocity.z != 0)
            {
                // Only updated when there is Z motion, so standing still keeps the last back or
                // front facing.
                lookBack = (rb.linearVelocity.z > 0);
            }
        }
        ManageAnimations();


    }

    private void ManageAnimations()
    {
        if (!PuedeMoverse) return;

        Vector3 direction = rb.linearVelocity;
        direction.y = 0;
        if (hurtTimer > 0 || estaSiendoEmpujado)
        {
            if (isGrounded)
            {
                anim.Play("Hurt_Ground");

            }
            else
            {
                anim.Play("Hurt_Fall");
            }
            return;
        }
        else if (isGrounded)
        {
            // Builds clip names such as "Walk_Back" or "Idle_Front", so the Animator needs states
            // with these exact names.
            anim.Play((direction.magnitude > 0 ? "Walk" : "Idle") + "_" + (lookBack ? "Back" : "Front"));
        }
        else
        {
            anim.Play((rb.linearVelocity.y > 0 ? "Jump" : "Fall") + "_" + (lookBack ? "Back" : "Front"));
        }
    }

    public void PlayAnimation(string name)
    {
        anim.Play(name);
    }

    private void ManageInputs()
    {
        input = playerInput.actions["Move"].ReadValue<Vector2>();
    }

    private void ManageTimer()
    {
        if (hurtTimer > 0)
        {
            hurtTimer -= Time.deltaTime;
            if (hurtTimer <= 0)
            {
                // When the hurt window ends, the Rigidbody's excluded layers are reset to none.
                rb.excludeLayers = 0;
            }
        }
    }

    public void Jump(InputAction.CallbackContext callbackContext)
    {

        // Input callbacks can arrive before Start has cached the Rigidbody.
        if (rb == null) return;


        if (callbackContext.performed && isGrounded && PuedeMoverse && hurtTimer <= 0)
        {
            rb.linearVelocity = new Vector3(rb.linearVelocity.x, jumpSpeed, rb.linearVelocity.z);
            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.PlaySoundFXClip(JumpSound, transform.position, 1.0f);
            }
            Debug.Log("Jump");

        }

        // Releasing the button while still rising cuts vertical speed to a quarter, which gives a
        // variable jump height: a rise at 6 drops to 1.5.
        if (callbackContext.canceled && rb.linearVelocity.y > 0 && !isGrounded)
        {
            rb.linearVelocity = new Vector3(rb.linearVelocity.x, rb.linearVelocity.y * 0.25f, rb.linearVelocity.z);
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying) return;
        Gizmos.color = isGrounded ? Color.green : Color.red;
        Gizmos.DrawWireSphere(groundCheck.position, groundCheckRadius);
    }

    public void EstablecerEmpuje(float fuerza, bool estaSiendoEmpujado)
    {
        // Only stores the flag; while it is true, GeneralMovement ignores input and
        // ManageAnimations plays the hurt clips.
        if (this.estaSiendoEmpujado != estaSiendoEmpujado)
        {
            this.estaSiendoEmpujado = estaSiendoEmpujado;
        }

        
    }

    public void EstablecerEmpujeDireccion(float fuerza, Vector3 direction, bool ignoreHurtTimer = false)
    {
        // A push is refused during an active hurt window unless ignoreHurtTimer is set, and each
        // accepted push restarts the window and replaces the whole velocity.
        if (hurtTimer <= 0 || ignoreHurtTimer)
        {
            hurtTimer = hurtTime;
            rb.linearVelocity = fuerza * direction;
        }
    }

    public bool CanBeHurted()
    {
        return hurtTimer <= 0;
    }

    public void Hurt()
    {
        // Starts the hurt window without changing velocity.
        hurtTimer = hurtTime;
    }

    public void Pause(InputAction.CallbackContext callbackContext)
    {
        // Pausing is blocked until the menu reports that the game has started; a scene without a
        // MainMenu allows it at once.
        if (MainMenu.Instance != null && !MainMenu.Instance.GetGameStarted())
        {
            return;
        }
        if (callbackContext.performed && Pausa.Instance != null)
        {
            Pausa.Instance.AlternPause();
        }
    }

    /// <summary>
    /// Use as animation caller
    /// </summary>
    public void PlayStepSound()
    {
        AudioClip[] clips = BrickStepSounds;
        if (currentGround.CompareTag("Grass"))
        {
            clips = GrassStepSounds;
        }
        if (AudioManager.Instance != null)
        {
            // Random.Range with integers excludes the upper bound, so any clip in the array can be
            // chosen.
            AudioManager.Instance.PlaySoundFXClip(clips[Random.Range(0, clips.Length)], groundCheck.position, 0.5f);
        }
    }
}
