using UnityEngine;

/// <summary>
/// Counts down Time.deltaTime from Start; a default Timeout has never started and is inactive.
/// </summary>
public struct Timeout
{
    private float remainingTime;
    private bool running;
    private bool timedOut;
    private bool timedOutNow;

    public float RemainingTime
    {
        get
        {
            return this.remainingTime;
        }
    }

    public void Start(float seconds)
    {
        this.remainingTime = seconds;
        this.running = true;
        this.timedOut = false;
        this.timedOutNow = false;
    }

    public void Update()
    {
        this.timedOutNow = false;
        if (this.running)
        {
            this.remainingTime -= Time.deltaTime;
            if (this.remainingTime <= 0)
            {
                this.remainingTime = 0;
                this.running = false;
                this.timedOut = true;
                this.timedOutNow = true;
            }
        }
    }

    public void Abort()
    {
        this.remainingTime = 0;
        this.running = false;
        this.timedOut = false;
        this.timedOutNow = false;
    }

    public bool IsRunning()
    {
        return this.running;
    }

    /// <summary>
    /// Never started, aborted or timed out.
    /// </summary>
    public bool IsInactive()
    {
        return !this.running;
    }

    /// <summary>
    /// True from the time-out until the next Start or Abort.
    /// </summary>
    public bool TimedOut()
    {
        return this.timedOut;
    }

    /// <summary>
    /// True only after the Update in which it timed out.
    /// </summary>
    public bool TimedOutNow()
    {
        return this.timedOutNow;
    }
}
