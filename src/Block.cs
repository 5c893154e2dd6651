/*
 * Runs a timed block. Activating it fades a cylinder's opacity, turns the player toward the
 * opponent and holds its position. The block ends when the duration timeout expires or the block
 * input is released. Deactivating it starts a cooldown that gates the next trigger.
 */
using UnityEngine;
using System.Collections;

public class Block : MonoBehaviour, IAction
{
    private ActionController actCont;
    
    /// <summary>
    /// Its material alpha is animated by Fade on each activation.
    /// </summary>
    public GameObject blockCyl;

    private PlayerInput input;

    private Timeout cooldown;
    private Timeout blockDuration;

    /// <summary>
    /// Read by Attack.VisitBlock as the widest incoming angle that is still blocked.
    /// </summary>
    public float blockAngle = 100f;
    public float blockCooldown = 1f;
    public float maxBlockDuration = 0.4f;
    public float holdPositionTime = 0.5f;

    public void Start()
    {
        actCont = GetComponent<ActionController>();
    }

    void Update()
    {
        cooldown.Update();
        blockDuration.Update();
    }

    #region IAction implementation

    public bool WasTriggered()
    {
        // The cooldown starts only in Deactivated, so a new block needs blockCooldown seconds
        // after the previous one ended.
        return this.cooldown.IsInactive() && this.actCont.PlayerInput.blocked;
    }

    public bool IsFinished()
    {
        // Releasing the button ends the block at once; otherwise it lasts at most
        // maxBlockDuration.
        return this.blockDuration.TimedOut() || !actCont.PlayerInput.blocking;
    }

    #endregion

    #region IAction implementation

    public void Activated()
    {
        StartCoroutine("Fade");

        Movement movementComponent = GetComponent<Movement>();
        movementComponent.LockOnOpponent();
        // Movement skips applying motion while this hold runs, so the player stays in place for
        // holdPositionTime while facing the opponent.
        movementComponent.HoldPosition(this.holdPositionTime);

        GetComponent<Animator>().SetBool("isWalking", true);
        GetComponent<Animator>().SetBool("isBlocking", true);

        blockDuration.Start(maxBlockDuration);
    }

    public void Deactivated()
    {
        GetComponent<Animator>().SetBool("isWalking", false);
        GetComponent<Animator>().SetBool("isBlocking", false);

        cooldown.Start(blockCooldown);
    }

    #endregion

    #region IActionVisitor implementation

    public void Accept(IActionVisitor visitor)
    {
        visitor.VisitBlock(this);
    }

    #endregion

    IEnumerator Fade()
    {
        float opacity = 1.0f;
        while (opacity >= 0.0f)
        {
            // Values under 0.1 snap to 0. With maxBlockDuration 0.4, opacity falls by
            // deltaTime/0.4 per frame and reaches the snap after about 0.36 s.
            opacity = opacity < 0.1f ? 0.0f : opacity;

            Color c = blockCyl.renderer.material.color;
            c.a = opacity;

            blockCyl.renderer.material.color = c;
            yield return null;
            // Zero maxBlockDuration would divide by zero here. A step past zero stops at zero for
            // the final frame; after that frame the loop ends.
            opacity = opacity > 0.0f ? System.Math.Max(opacity - Time.deltaTime / maxBlockDuration, 0.0f) : -1.0f;
        }
    }
}
