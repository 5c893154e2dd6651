/*
 * ActionTimer splits one run into back-to-back phases by elapsed time: anticipation from 0, action
 * from anticipation, and cooldown from anticipation plus duration until the sum of all three.
 * Start resets the count, Update adds Time.deltaTime once a frame and stops at the end, and State
 * and StateProgress are read from the count alone. With (0.1, 0.2, 0.3) and 0.25 seconds elapsed,
 * the state is Action with progress (0.25 - 0.1) / 0.2 = 0.75.
 */
using UnityEngine;

/// <summary>
/// Runs an action through its anticipation, action and cooldown phases, counting Time.deltaTime.
/// </summary>
public class ActionTimer
{
    private float anticipation;
    private float duration;
    private float cooldown;
    private float elapsed;
    private bool running;

    public ActionTimer(float anticipation, float duration, float cooldown)
    {
        this.anticipation = anticipation;
        this.duration = duration;
        this.cooldown = cooldown;
    }

    public ActionState State
    {
        get
        {
            if (!this.running)
            {
                return ActionState.Inactive;
            }
            if (this.elapsed < this.anticipation)
            {
                return ActionState.Anticipation;
            }
            return this.elapsed < this.anticipation + this.duration ? ActionState.Action : ActionState.Cooldown;
        }
    }

    /// <summary>
    /// 0 to 1 through the current phase.
    /// </summary>
    public float StateProgress
    {
        get
        {
            switch (this.State)
            {
                case ActionState.Anticipation:
                    // A zero anticipation never reaches this case, because elapsed < 0 is false,
                    // so this division never has a zero divisor.
                    return this.elapsed / this.anticipation;
                case ActionState.Action:
                    return (this.elapsed - this.anticipation) / this.duration;
                case ActionState.Cooldown:
                    return (this.elapsed - this.anticipation - this.duration) / this.cooldown;
                default:
                    return 0;
            }
        }
    }

    public void Start()
    {
        this.elapsed = 0;
        this.running = true;
    }

    public void Update()
    {
        if (this.running)
        {
            this.elapsed += Time.deltaTime;
            // Running ends in the Update where elapsed reaches the total, so State goes straight
            // from Cooldown to Inactive.
            this.running = this.elapsed < this.anticipation + this.duration + this.cooldown;
        }
    }

    /// <summary>
    /// Ends the Action phase at once, so the cooldown begins.
    /// </summary>
    public void StopAction()
    {
        if (this.State == ActionState.Action)
        {
            // Moving elapsed to the start of the cooldown gives Cooldown with progress 0, so the
            // full cooldown still runs.
            this.elapsed = this.anticipation + this.duration;
        }
    }

    public bool IsInactive()
    {
        return !this.running;
    }
}
