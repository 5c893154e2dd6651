/*
 * Moves a player through its CharacterController on each physics step, but only while the game
 * state is Fight. Input accelerates a horizontal velocity that is capped by the current action.
 * With no input the velocity decays. Gravity is kept as a separate downward speed that resets when
 * a move reports ground below. Facing turns toward a target direction at a rate set by the action.
 * Blocking can freeze motion for a time, and falling below a height threshold calls Die.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    /// <summary>
    /// This velocity is horizontal only; vertical motion comes from gravityVelocity in
    /// ApplyMovement.
    /// </summary>
    private Vector3 velocity = new Vector3();
    private Vector3 acceleration = new Vector3();

    public float walkSpeedMaxMove = 4.5f;
    public float walkSpeedMaxBlock = 1.6f;
    public float accelerationFactor = 110f;
    public float decelerationFactor = 18f;
    public float speedMin = 0.1f;
    public float turnSpeedMove = 3.3238f;
    public float turnSpeedBlock = 4.3238f;
    public float turnSpeedAttack = 5f;
    public float footstepsPause = 0.1f;
    public float gravityAcceleration = 9.81f;
    public float gravityMin = 0.1f;
    /// <summary>
    /// deathZoneZ is compared with the y position, not z.
    /// </summary>
    public float deathZoneZ = -2f;
    /// <summary>
    /// Input is ignored once the player has been airborne this long, so steering stops shortly
    /// after leaving the ground.
    /// </summary>
    public float airborneMovementTime = 0.1f;

    private int playerID;

    Vector3 finalLookDir;
    private Timeout nextStepTimeout;
    private Timeout holdPositionTimeout;
    private bool moving;
    private float gravityVelocity = 0f;
    private float airborneTime = 0f;
    private CollisionFlags collisions;

    private static readonly string[] P1_KEYS = { "w", "a", "s", "d" };
    private static readonly string[] P2_KEYS = { "up", "left", "down", "right" };
    private ActionController ac;

    public Vector3 Acceleration
    {
        get{
            return this.acceleration;
        }
    }

    public Vector3 Velocity
    {
        get
        {
            return this.velocity;
        }
    }

    void Start()
    {
        // P1 -> 1, P2 -> 2
        playerID = this.tag[1] - '0';

        this.gravityVelocity = this.gravityMin;
        this.ac = GetComponent<ActionController>();
    }

    #region Methods

    public void LockOnOpponent()
    {
        // The y part is zeroed and the facing is set at once, so both the immediate turn and later
        // interpolation stay in the XZ plane.
        this.finalLookDir = this.ac.OpponentActionController.transform.position - this.transform.position;
        this.finalLookDir.y = 0;

        this.transform.forward = this.finalLookDir;
    }

    public void HoldPosition(float duration)
    {
        this.holdPositionTimeout.Start(duration);
    }

    #endregion

    private bool IsMoving()
    {
        // An input magnitude of 0.2 or less counts as no input.
        return ac.PlayerInput.moveAxis.magnitude > 0.2;
    }

    void OnLevelStart()
    {
        this.finalLookDir = this.transform.forward;
    }

    void OnPlayerDeath(GameObject deadPlayer)
    {
        // The velocity, gravity and airborne state are cleared so the next life starts from rest.
        this.velocity = Vector3.zero;
        this.acceleration = Vector3.zero;
        this.gravityVelocity = 0f;
        this.airborneTime = 0f;
    }

    void FixedUpdate()
    {
        // The hold timeout advances even outside Fight.
        this.holdPositionTimeout.Update();
        // Looked up every physics step; movement runs only while the game is in Fight.
        GameState gameState = GameObject.Find("_GM")
            .GetComponent<Mechanics>().gameState;
        if (gameState == GameState.Fight)
        {
            // moving is reset each step, so a step without input or without control decelerates.
            moving = false;
            // Is controlling the character currently allowed?
            if (this.holdPositionTimeout.IsInactive() 
                && this.ac.CanMove() 
                && this.airborneTime < this.airborneMovementTime)
            {
                if (IsMoving())
                {
                    AccelerateFromController();
                    moving = true;
                }
            }

            if (!moving)
            {
                Decelerate();
            }

            // Gravity keeps building during a hold, but it is applied only when ApplyMovement
            // runs.
            UpdateGravity();

            // Is the character movable?
            if (this.holdPositionTimeout.IsInactive())
            {
                // Skipped during a hold, so the collision flags from the last move stay in place
                // for UpdateGravity.
                ApplyMovement();
            }
            InterpolateLookDirection();

            PlayFootsteps();
        }
        
    }

    private void UpdateGravity()
    {
        // The flags come from the previous step's cc.Move, so ground contact lags by one step.
        if ((this.collisions & CollisionFlags.CollidedBelow) != 0)
        {
            this.airborneTime = 0;
            this.gravityVelocity = this.gravityMin;
        }
        else
        {
            // Time.deltaTime inside FixedUpdate gives the fixed step length.
            this.airborneTime += Time.deltaTime;
            this.gravityVelocity += this.gravityAcceleration * Time.deltaTime;
        }

        if (this.gravityVelocity < this.gravityMin)
        {
            this.gravityVelocity = this.gravityMin;
        }
    }

    private void InterpolateLookDirection()
    {
        // LookSmooth stores unit vectors, which pass this test. A raw vector from LockOnOpponent
        // passes only if the opponent is about 0.95 units or more away.
        if (finalLookDir.sqrMagnitude > 0.9)
        {
            float dampingVal = SelectDamping();

            // The turn is proportional to the remaining angle, so it eases out. Example: turn
            // speed 3.3238, step 0.02 s and 90° left gives about 6° this step.
            float turnAngle = dampingVal * Time.deltaTime * MathUtils.AngleSigned(transform.forward, finalLookDir, Vector3.up);
            Quaternion q = Quaternion.AngleAxis(turnAngle, Vector3.up);

            transform.forward = q * transform.forward;
        }
    }

    private void PlayFootsteps()
    {
        SoundController soundController = GameObject.Find("_SoundController").GetComponent<SoundController>();
        AudioSource step = soundController.Any("footsteps");
        // While moving, a step plays and a timeout of clip length plus pause starts. When that
        // timeout expires, one more step plays, even if the player has stopped.
        if (moving && nextStepTimeout.IsInactive())
        {
            step.Play();
            nextStepTimeout.Start(step.clip.length + footstepsPause);
        }
        else
        {
            nextStepTimeout.Update();
            if (nextStepTimeout.TimedOutNow())
            {
                step.Play();
            }
        }
    }

    private float SelectDamping()
    {
        float dampingVal;

        IAction action = this.ac.Action;

        if (action == GetComponent<Block>())
        {
            dampingVal = this.turnSpeedBlock;
        }
        else if (action == GetComponent<Attack>())
        {
            dampingVal = this.turnSpeedAttack;
        }
        else
        {
            dampingVal = this.turnSpeedMove;
        }
        return dampingVal;
    }

    private void Accelerate()
    {
        this.velocity += this.acceleration * accelerationFactor * Time.deltaTime;
        // The cap depends on the action: 1.6 while blocking, otherwise 4.5. A speed of 5 entering
        // a block is rescaled to 1.6 in the same direction.
        float targetMax = (this.ac.Action == GetComponent<Block>()) ? walkSpeedMaxBlock : walkSpeedMaxMove;
        if (MathUtils.MagGreater(this.velocity, targetMax))
        {
            this.velocity = this.velocity.normalized * (targetMax);
        }
    }

    private void Decelerate()
    {
        // Each step multiplies the velocity by 1 - 18·dt, which is 0.64 at dt 0.02. It snaps to
        // zero below speedMin.
        this.velocity += -this.velocity * decelerationFactor * Time.deltaTime;
        if (MathUtils.MagLower(this.velocity, speedMin))
        {
            this.velocity = Vector3.zero;
        }
    }

    private void ApplyMovement()
    {
        // Gravity is applied as a downward speed, at least gravityMin, so the controller keeps
        // pressing toward the ground and reporting contact.
        Vector3 totalMovement = new Vector3(this.velocity.x, -this.gravityVelocity, this.velocity.z) * Time.deltaTime;

        var cc = GetComponent<CharacterController>();
        GetComponent<Animator>().SetFloat("speed", this.velocity.magnitude);
        // The flags are stored for the next UpdateGravity.
        this.collisions = cc.Move(totalMovement);

        if (this.transform.position.y < this.deathZoneZ)
        {
            this.ac.Die();

            SoundController soundController = GameObject.Find("_SoundController").GetComponent<SoundController>();

            soundController.PlayAny("fall");
        }
    }

    /// <summary>
    /// Smooth rotation in XZ plane towards the specified lookDirection.
    /// </summary>
    /// <param name="lookDirection"></param>
    public void LookSmooth(Vector3 lookDirection)
    {
        this.finalLookDir = lookDirection.normalized;
    }

    void AccelerateFromController()
    {
        var inputAccel = this.ac.PlayerInput.moveAxis;
        if (inputAccel.magnitude > 0.2)
        {
            // The raw input is the acceleration direction, so a partial stick deflection
            // accelerates more slowly.
            this.acceleration = inputAccel;
            this.Accelerate();
            this.LookSmooth(inputAccel);
        }
    }
}
