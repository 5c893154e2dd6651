/*
 * Makes a short forward burst that pushes the player and has a cooldown. Activated pushes the
 * player forward and starts a dash timeout, which ends the action when it expires. Deactivated
 * starts the cooldown and leaves the trail behind in the world. If the dashing player's controller
 * touches the opponent, the opponent's current action is visited. The result is then settled in
 * VisitIdle, VisitDash, VisitBlock or VisitAttack, and the dash is aborted.
 */
using UnityEngine;
using System;

/// <summary>
/// Dash action. 
/// </summary>
public class Dash : MonoBehaviour, IAction, IActionVisitor
{
    #region Fields

    /// <summary>
    /// With the defaults, the push covers 2 units in 0.05 s.
    /// </summary>
    public float dashDistance = 2f;
    public float dashDuration = 0.05f;
    public float dashCooldown = 2f;
    public float throwbackDistance = 1f;
    public float throwbackDuration = 0.1f;
    public float dashIdleStunTime = 1.26f;
    public float dashBlockingStunTime = 0.3f;
    public float dashBlockingThrowbackDistance = 0.1f;
    public float dashBlockingThrowbackDuration = 0.03f;
    /// <summary>
    /// Public because MoveTrailController reads its running state and remaining time to scale its
    /// trail width.
    /// </summary>
    public Timeout cooldownTimeout;
    Timeout dashTimeout;
    ActionController ownActionController;
    ActionController opponentActionController;
    GameObject opponent;
    Vector3 hitDirection;
    int playerID;
    GameObject trail;
    TriControler[] tri;
    private SoundController soundController;

    #endregion

    #region MonoBehaviour Methods

    void Start()
    {
        ownActionController = GetComponent<ActionController>();
        // P1 -> 1, P2 -> 2
        playerID = this.tag[1] - '0';

        // P1 -> P2, P2 -> P1
        string opponentTag = playerID == 1 ? "P2" : "P1";
        // The opponent is located by the other player's tag, so this assumes the tags "P1" and
        // "P2".
        opponent = GameObject.FindGameObjectWithTag(opponentTag);
        opponentActionController = opponent.GetComponent<ActionController>();

        this.soundController = GameObject.Find("_SoundController").GetComponent<SoundController>();

        tri = gameObject.GetComponentsInChildren<TriControler>();
    }

	#endregion
	#region IAction implementation

	public bool WasTriggered()
	{
		return this.cooldownTimeout.IsInactive() && this.ownActionController.PlayerInput.dashed;
	}

	public bool IsFinished()
	{
		// Normally the dash ends when dashDuration elapses; a collision with the opponent ends it
		// early through Abort.
		return this.dashTimeout.IsInactive();
	}

	public void Activated()
	{
		this.ownActionController.CorrectDirection();

		// This is the local forward turned into world space, taken after CorrectDirection so it
		// uses the corrected facing.
		Vector3 dashDirection = transform.TransformDirection(Vector3.forward);
		this.dashTimeout.Start(this.dashDuration);
		this.ownActionController.StartPush(dashDirection, this.dashDistance, this.dashDuration);

        this.soundController.PlayAny("dashStart");

        // A new trail is instantiated on every activation. Deactivated unparents it, so each one
        // stays where the dash ended.
        trail = (GameObject)Instantiate(Resources.Load("DashTrail"));
        trail.transform.position = transform.position;
        trail.transform.parent = transform;

        //set color
        ColorManager colorManager = transform.parent.GetComponent<ColorManager>();
        if (name == "P1")
        {
            trail.renderer.material.color = colorManager.p1Color;
        }
        if (name == "P2")
        {
            trail.renderer.material.color = colorManager.p2Color;
        }

    }

    public void Deactivated(){
		this.cooldownTimeout.Start(this.dashCooldown);
        // trail is null only if Deactivated runs before any activation.
        if (trail != null)
        {
            trail.transform.parent = null;
        }
    }

	void Update()
	{
		this.cooldownTimeout.Update();
		this.dashTimeout.Update();
	}

	#endregion IAction implementation

	public void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Only react if we are currently in a dash
		// And the collision event came from the other player
		if (this.ownActionController.Action == this && hit.gameObject == this.opponent)
		{
			// Stored before Accept, because the Visit methods push along this direction.
			this.hitDirection = hit.moveDirection;
			this.opponentActionController.Action.Accept(this);
			// Aborting the timeout makes IsFinished true, so the controller ends the dash after
			// the collision.
			this.dashTimeout.Abort();
		}
	}

	#region IActionVisitor implementation

	public void VisitIdle(Idle idle)
	{
		// Handle: Dash has hit the other player, which is currently in an idle state!
		this.ownActionController.StopPush();
		// The dasher stops, and the idle opponent is knocked along the collision direction and
		// stunned for 1.26 s by default.
		this.opponentActionController.StartPush(this.hitDirection, this.throwbackDistance, this.throwbackDuration);
		this.opponentActionController.Stun(this.dashIdleStunTime);
		this.soundController.PlayAny("dashIntoIdle");

	}

	public void VisitDash(Dash dash)
	{
		// Handle: Both Player A and Player B were in a dash state?
		// Sounds: Booom
		this.ownActionController.StartPush(-this.hitDirection, this.throwbackDistance, this.throwbackDuration);
		// Both fighters are pushed the same distance in opposite directions.
		this.opponentActionController.StartPush(this.hitDirection, this.throwbackDistance, this.throwbackDuration);
        this.soundController.PlayAny("dashIntoDash");
    }

	public void VisitBlock(Block block)
	{
		this.ownActionController.StopPush();
		// Stopping first cancels the dash push. The dasher is then stunned and given a short push
		// back.
		this.ownActionController.Stun(this.dashBlockingStunTime);
		this.ownActionController.StartPush(-this.hitDirection, this.dashBlockingThrowbackDistance, this.dashBlockingThrowbackDuration);
        this.soundController.PlayAny("dashIntoBlock");
    }

	public void VisitAttack(Attack attack)
	{
		// Only the dash push is stopped; there is no stun, hit or sound in this case.
		this.ownActionController.StopPush();
	}

	public void Accept(IActionVisitor visitor)
	{
		visitor.VisitDash(this);
	}

	#endregion IActionVisitor implementation
}
