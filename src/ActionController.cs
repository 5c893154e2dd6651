using System.Linq;
using UnityEngine;

/// <summary>
/// Runs a player's actions: Idle until Attack, Block or Dash is triggered, and handles stuns,
/// pushes and deaths.
/// </summary>
public class ActionController : MonoBehaviour
{
    private IAction[] actions;
    private Idle idle;
    private CharacterController characterController;
    private ColorManager colorManager;
    private Timeout stunTimeout;
    private Timeout pushTimeout;
    private Vector3 pushVelocity;

    public ActionController OpponentActionController { get; private set; }
    public IAction Action { get; private set; }
    public PlayerInput PlayerInput { get; private set; }

    void Start()
    {
        this.PlayerInput = GetComponent<PlayerInput>();
        this.characterController = GetComponent<CharacterController>();
        this.colorManager = transform.parent.GetComponent<ColorManager>();
        this.OpponentActionController = GameObject.FindGameObjectWithTag(tag == "P1" ? "P2" : "P1").GetComponent<ActionController>();
        this.idle = GetComponent<Idle>();
        this.actions = new IAction[] { GetComponent<Attack>(), GetComponent<Block>(), GetComponent<Dash>() };
        this.Action = this.idle;
    }

    void Update()
    {
        this.stunTimeout.Update();
        if (this.stunTimeout.TimedOutNow())
        {
            this.colorManager.setNotStunned();
        }

        if (this.pushTimeout.IsRunning())
        {
            this.pushTimeout.Update();
            this.characterController.Move(this.pushVelocity * Time.deltaTime);
        }

        if (this.Action.IsFinished() && !this.IsStunned())
        {
            this.ChangeAction(this.actions.FirstOrDefault(a => a.WasTriggered()) ?? this.idle);
        }
    }

    private void ChangeAction(IAction next)
    {
        if (next != this.Action)
        {
            this.Action.Deactivated();
            this.Action = next;
            this.Action.Activated();
        }
    }

    /// <summary>
    /// Back to Idle at once.
    /// </summary>
    public void Idle()
    {
        this.ChangeAction(this.idle);
    }

    /// <summary>
    /// No action triggers and the player can't move until the stun ends; the player shows the
    /// stunned tint meanwhile.
    /// </summary>
    public void Stun(float seconds)
    {
        this.stunTimeout.Start(seconds);
        if (tag == "P1")
        {
            this.colorManager.P1SetStunned();
        }
        else
        {
            this.colorManager.P2SetStunned();
        }
    }

    public bool IsStunned()
    {
        return this.stunTimeout.IsRunning();
    }

    /// <summary>
    /// Moves the player distance along direction over duration seconds.
    /// </summary>
    public void StartPush(Vector3 direction, float distance, float duration)
    {
        this.pushVelocity = direction.normalized * (distance / duration);
        this.pushTimeout.Start(duration);
    }

    public void StopPush()
    {
        this.pushTimeout.Abort();
    }

    public bool CanMove()
    {
        return !this.IsStunned() && this.pushTimeout.IsInactive();
    }

    /// <summary>
    /// Turns the player at once to the direction it is pushing the stick or keys.
    /// </summary>
    public void CorrectDirection()
    {
        Vector3 direction = this.PlayerInput.moveAxis;
        if (direction != Vector3.zero)
        {
            transform.forward = direction;
        }
    }

    /// <summary>
    /// A spear hit: the player dies.
    /// </summary>
    public void Hit()
    {
        this.Die();
    }

    public void Die()
    {
        GameObject.Find("_GM").GetComponent<Mechanics>().PlayerDied(gameObject);
    }

    /// <summary>
    /// Each fight begins in Idle, neither stunned nor pushed.
    /// </summary>
    void OnLevelStart()
    {
        this.Idle();
        this.StopPush();
        this.stunTimeout.Abort();
        this.colorManager.setNotStunned();
    }
}
