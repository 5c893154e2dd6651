/*
 * Drives a melee spear swing whose phases come from an ActionTimer built in Start. Activated sets
 * the flags and starts the timer. Each frame Update advances the timer, aims the spear and sweeps
 * the trail. Once per swing, in the Action phase, it calls DoAttack. DoAttack gives an impulse to
 * tagged level objects in reach and, if the opponent is in reach, calls Accept on the opponent's
 * current action, which calls back one of the Visit methods. The result then depends on whether
 * the opponent is idle, dashing, blocking or attacking. A scene-wide sparks group is moved and lit
 * by the block and clash outcomes, and a shared timeout switches its lights off.
 */
using System;
using UnityEngine;

/// <summary>
/// Attack action.
/// </summary>
public class Attack : MonoBehaviour, IAction, IActionVisitor
{
    #region Fields

    /// <summary>
    /// These three values are read once in Start to build the timer, so editing them later in the
    /// inspector does not change the phase lengths of the swing.
    /// </summary>
    public float attackAnticipation = 0.1f;
    public float attackDuration = 0.1f;
    public float attackCooldown = 0.1f;
    public float attackRange = 1f;
    /// <summary>
    /// Used two ways: CheckHit accepts targets up to this many degrees off forward on either side,
    /// while drawTrail sweeps this many degrees in total. With 90, a target 80° to the side is hit,
    /// and the trail runs from -45° to +45°.
    /// </summary>
    public float attackAngle = 90f;
    /// <summary>
    /// When a block holds, VisitBlock stuns the attacker for stun plus throwback time. With the
    /// defaults that is 0.3 + 0.1 = 0.4 s, during which it is pushed back 2 units over 0.1 s.
    /// </summary>
    public float attackBlockingStunDuration = 0.3f;
    public float attackBlockingThrowbackDistance = 2f;
    public float attackBlockingThrowbackDuration = 0.1f;
    /// <summary>
    /// Clash push applied to both fighters in opposite directions when two attacks meet inside
    /// attackAttackThrowbackAngle.
    /// </summary>
    public float attackAttackThrowbackDistance = 7.2f;
    public float attackAttackThrowbackDuration = 0.2f;
    public float attackAttackThrowbackAngle = 90f;
    public float sparkLightLifetime = 0.1f;
    public float rigidBodyForce = 100f;
    /// <summary>
    /// The sphere cast only pushes rigidbodies; whether the target is hit is decided separately by
    /// the angle and distance test in CheckHit.
    /// </summary>
    public float spherCastRadius = 1f;
    public float spherCastRange = 1.5f;
    GameObject spear;
    GameObject leftWrist;
    GameObject trailAnchor;
    GameObject trail;
    ActionController ac;
    private ActionTimer timer;
    /// <summary>
    /// attacking is cleared by Deactivated and didAttack is reset by Activated; together they let
    /// at most one DoAttack happen per swing, and none if the action was left early.
    /// </summary>
    private bool attacking;
    private bool didAttack;
    private SoundController soundController;
    private Transform sparksGroup;
    private ParticleSystem sparkParticles;
    private ParticleSystem sparkParticlesBlock;
    private GameObject sparkLight;
    private GameObject sparkLightBlock;
    /// <summary>
    /// One timeout serves both spark lights, so a later Start replaces the remaining time of an
    /// earlier one.
    /// </summary>
    private Timeout sparkLightTimeout;

    #endregion

    #region Constructors

    public Attack()
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// Another Attack reads this in VisitAttack to tell a swing in its Action phase from one still
    /// winding up or cooling down.
    /// </summary>
    public ActionState State
    {
        get
        {
            return this.timer.State;
        }
    }

    #endregion

    #region MonoBehaviour Methods

    public void Start()
    {
        // Lookups happen here, so every method that uses ac, trail, timer or the sparks depends on
        // Start having run first.
        this.ac = GetComponent<ActionController>();

        //find the spear and left wrist
        spear = GameObject.FindGameObjectWithTag(tag + "Spear");
        // The tag prefix ties each player to its own rig: with tag "P1" the tags searched are
        // "P1Spear" and "P1LeftWrist".
        leftWrist = GameObject.FindGameObjectWithTag(tag + "LeftWrist");

        //instantiate the weapon trail
        trailAnchor = transform.FindChild("TrailAnchor").gameObject;
        // The instance is parented to the anchor, but drawTrail also sets its position each frame
        // to follow the anchor.
        trail = (GameObject)Instantiate(Resources.Load("SpearTrail"));
        trail.transform.parent = trailAnchor.transform;

        //set color
        ColorManager colorManager = transform.parent.GetComponent<ColorManager>();
        // The colour is picked by object name, not tag; any name other than "P1" or "P2" keeps the
        // prefab's material colour.
        if (name == "P1")
        {
            trail.renderer.material.color = colorManager.p1Color;
        }
        if (name == "P2")
        {
            trail.renderer.material.color = colorManager.p2Color;
        }

        this.timer = new ActionTimer(
            attackAnticipation, attackDuration, attackCooldown);

        //look for SoundController and initalise sparks
        this.soundController = GameObject.Find("_SoundController").GetComponent<SoundController>();
        // The sparks objects are found by name in the scene. VisitBlock and VisitAttack move this
        // group to the midpoint between the fighters before playing it.
        this.sparksGroup = GameObject.Find("sparks").transform;
        this.sparkParticles = sparksGroup.Find("sparkParticles").GetComponent<ParticleSystem>();
        this.sparkParticlesBlock = sparksGroup.Find("sparkParticles_block").GetComponent<ParticleSystem>();
        this.sparkLight = sparksGroup.Find("sparkLight").gameObject;
        this.sparkLightBlock = sparksGroup.Find("sparkLight_block").gameObject;
    }

    public void Update()
    {
        // The timer is advanced before its state is read, so this frame acts on the phase the
        // timer is in now.
        this.timer.Update();
        ActionState curActionState = this.timer.State;
        controllWeapon();
        float trailProgress = 0;
        switch (curActionState)
        {
            case ActionState.Anticipation:
                break;
            case ActionState.Action:
                // The hit waits until progress in the Action phase passes 0.3, and it needs
                // attacking to still be true. A swing deactivated before that point never lands.
                if (!this.didAttack && this.timer.StateProgress > 0.3f && this.attacking)
                {
                    this.DoAttack();
                    // Set even when nothing was hit, so a miss cannot be retried later in the same
                    // swing.
                    this.didAttack = true;
                }

                trailProgress = timer.StateProgress;
                break;
            case ActionState.Cooldown:
                // Progress 1 parks the anchor at the end of the sweep, and the trail stays hidden
                // until Activated turns it back on.
                trailProgress = 1;
                trail.SetActive(false);
                break;
            default:
                // Reached whenever the timer is outside the three phases, so the animator flag is
                // cleared every such frame.
                GetComponent<Animator>().SetBool("isAttacking", false);
                break;
        }
        // Anticipation and the default case keep progress 0, which places the anchor at the start
        // of the sweep.
        drawTrail(trailProgress);
        checkSparkLightTimeout();
    }

    private void checkSparkLightTimeout()
    {
        this.sparkLightTimeout.Update();
        // Both lights are turned off together, whichever one was lit.
        if (this.sparkLightTimeout.TimedOutNow())
        {
            this.sparkLight.SetActive(false);
            this.sparkLightBlock.SetActive(false);
        }
    }

    private void DoAttack()
    {
        // Level objects are searched by tag on every swing, and each one in reach gets
        // AttackedLevelObject's impulse.
        GameObject[] levelObjects = GameObject.FindGameObjectsWithTag("LevelObject");

        foreach (GameObject levelObject in levelObjects)
        {
            if (CheckHit(levelObject))
            {
                this.GetComponent<LevelObjectInteraction>().AttackedLevelObject(levelObject);
            }
        }

        // Accept calls back the Visit method that matches the opponent's current action, and
        // StopAction then ends this swing's Action phase.
        if (CheckHit(this.ac.OpponentActionController.gameObject))
        {
            this.ac.OpponentActionController.Action.Accept(this);
            this.timer.StopAction();
        }
    }


    /// <summary>
    /// The sphere cast pushes the rigidbodies it meets only in the check of the opponent, which
    /// DoAttack makes once, so a swing pushes each body once.
    /// </summary>
    public bool CheckHit(GameObject target)
    {
        // Runs on every call, so DoAttack casts once per level object plus once for the opponent;
        // only the opponent's call pushes bodies.
        RaycastHit[] rayCastHits = Physics.SphereCastAll(transform.position, this.spherCastRadius, transform.forward, this.spherCastRange);
        foreach (RaycastHit hit in rayCastHits)
        {
            Rigidbody rigidBody = hit.rigidbody;

            if (rigidBody && target == this.ac.OpponentActionController.gameObject)
            {
                hit.rigidbody.AddForce(this.transform.forward * this.rigidBodyForce);
            }
        }

        CapsuleCollider collider = target.GetComponent<CapsuleCollider>();
        Vector3 dirToOpp = target.transform.position - this.transform.position;
        // Vector3.Angle gives an unsigned 0–180°, so the cone is symmetric left and right. The
        // height difference in dirToOpp also counts toward the angle.
        float angle = Vector3.Angle(transform.forward, dirToOpp);

        bool isHit = false;

        if (attackAngle > angle)
        {
            if (collider != null)
            {
                // A capsule extends the reach by its radius: with range 1 and radius 0.5, the
                // target is hit when closer than 1.5, tested as squared distance below 2.25.
                float distCheck = attackRange + collider.radius;

                isHit = dirToOpp.sqrMagnitude < distCheck * distCheck;
            }
            else
            {
                isHit = dirToOpp.sqrMagnitude < attackRange * attackRange;
            }
        }

        return isHit;
    }

    /// <summary>
    /// Each Visit method runs on the attacker, and the argument is the opponent's current action.
    /// </summary>
    public void VisitIdle(Idle idle)
    {
        this.ac.OpponentActionController.Hit();
        this.soundController.PlayAny("attackOnIdle");
    }

    public void VisitDash(Dash dash)
    {
        // The opponent's push is stopped before the hit, which cancels the rest of its dash
        // motion.
        this.ac.OpponentActionController.StopPush();
        this.ac.OpponentActionController.Hit();
        this.soundController.PlayAny("attackOnIdle");
    }

    public void VisitBlock(Block block)
    {
        ActionController opponentActionController = this.ac.OpponentActionController;

        Vector3 hitDirection = block.transform.forward;
        // The angle is 0 when the attacker faces the blocker's front head on. With blockAngle 100,
        // swings arriving up to 100° off that line are blocked, and wider ones hit.
        float angle = Vector3.Angle(this.transform.forward, -hitDirection);

        if (angle <= block.blockAngle)
        {
            this.ac.Stun(this.attackBlockingStunDuration + this.attackBlockingThrowbackDuration);
            this.ac.StartPush(-this.transform.forward, this.attackBlockingThrowbackDistance, this.attackBlockingThrowbackDuration);

            this.soundController.PlayAny("attackOnAttack"); 
        }
        else
        {
            this.ac.OpponentActionController.Hit();
            this.soundController.PlayAny("attackOnIdle");
        }

        //sparkle
        this.sparksGroup.position = Vector3.Lerp(this.transform.position, opponentActionController.transform.position, 0.5f);
        // The sparks play whether the block held or not, aimed back along the attacker's swing
        // direction.
        this.sparkParticlesBlock.transform.forward = -this.transform.forward;
        this.sparkLightBlock.SetActive(true);
        this.sparkLightTimeout.Start(this.sparkLightLifetime);
        // activate Particles
        this.sparkParticlesBlock.Play();

    }

    public void VisitAttack(Attack attack)
    {
        ActionController opponentActionController = this.ac.OpponentActionController;
        // Clashing needs the other swing to be in its Action phase; in anticipation or cooldown it
        // is simply hit.
        if(attack.State == ActionState.Action)
        {
            Vector3 hitDirection = attack.transform.forward;
            float angle = Vector3.Angle(transform.forward, -hitDirection);

            // Both fighters are set to Idle and pushed apart along this attacker's forward axis,
            // each away from the other.
            if (angle <= this.attackAttackThrowbackAngle)
            {
                this.ac.Idle();
                this.ac.StartPush(-this.transform.forward, this.attackAttackThrowbackDistance, this.attackAttackThrowbackDuration);
                opponentActionController.Idle();
                opponentActionController.StartPush(this.transform.forward, this.attackAttackThrowbackDistance, this.attackAttackThrowbackDuration);

                this.soundController.PlayAny("attackOnAttack");

                this.sparksGroup.position = Vector3.Lerp(this.transform.position, opponentActionController.transform.position, 0.5f);
                this.sparkLight.SetActive(true);
                this.sparkLightTimeout.Start(this.sparkLightLifetime);

                this.sparkParticles.Play();
            }
            else
            {
                opponentActionController.Hit();
                this.soundController.PlayAny("attackOnIdle");
            }
        }
        else
        {
            opponentActionController.Hit();
            this.soundController.PlayAny("attackOnIdle");
        }
    }

    #endregion

    #region IAction Members

    public void Activated()
    {
        // The facing is corrected before the timer starts, so the hit cone and the trail use the
        // new direction.
        this.ac.CorrectDirection();

        // Restart weapon trail
        trail.SetActive(true);

        this.attacking = true;
        this.didAttack = false;
        this.timer.Start();

        this.soundController.PlayAny("attackStart");

        GetComponent<Animator>().SetBool("isAttacking", true);
    }

    public void Deactivated()
    {
        // Only the hit permission is cleared; the timer keeps running, so the trail and the
        // cooldown still finish.
        this.attacking = false;
    }

    #endregion

    /// <summary>
    /// Runs every frame, whatever the timer state, so the spear always follows the wrist animation.
    /// </summary>
    private void controllWeapon()
    {
        // Point the spear away from the left wrist
        spear.transform.forward = -(leftWrist.transform.position - spear.transform.position).normalized;
    }

    #region IAction implementation

    public bool WasTriggered()
    {
        // Requiring an inactive timer blocks a new swing until the cooldown has fully run out.
        return this.timer.IsInactive() && this.ac.PlayerInput.attacked;
    }

    public bool IsFinished()
    {
        // Finished already at Cooldown, so the controller can switch to another action while
        // WasTriggered still refuses a new attack.
        return this.timer.IsInactive() || this.timer.State == ActionState.Cooldown;
    }

    #endregion IAction implementation

    #region IActionVisitor implementation

    public void Accept(IActionVisitor visitor)
    {
        visitor.VisitAttack(this);
    }

    #endregion IActionVisitor implementation

    private void drawTrail(float progress)
    {
        // Progress 0 to 1 maps to an offset from -attackAngle/2 to +attackAngle/2, added to the
        // facing angle that MathUtils.AngleSigned measures against Vector3.back.
        float angle = MathUtils.AngleSigned(Vector3.back, transform.forward, Vector3.up) + attackAngle * (progress - 0.5f);
        // The anchor sits attackRange out horizontally and 1 unit up, then is rotated about the
        // vertical axis by the sweep angle.
        Vector3 relativePos = Vector3.back * attackRange;
        relativePos.y = 1;

        trailAnchor.transform.position = transform.position + Quaternion.AngleAxis(angle, Vector3.up) * relativePos;
        trail.transform.position = trailAnchor.transform.position;
    }
}
