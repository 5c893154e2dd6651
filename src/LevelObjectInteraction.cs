/*
 * Pushes rigidbodies tagged "LevelObject" when the player attacks or runs into them. Attacks go
 * through AttackedLevelObject. Contacts from the character controller pick an impulse while
 * dashing, or a velocity-scaled force otherwise.
 */
using UnityEngine;

/// <summary>
/// Handles a players collision interaction with objects in the level.
/// </summary>
public class LevelObjectInteraction : MonoBehaviour
{
    public float runIntoForce = 0.1f;
    public float attackImpulse = 1.2f;
    public float dashImpulse = 1.5f;

    public void AttackedLevelObject(GameObject levelObject)
    {
        // The impulse goes along the player's facing, not along the line to the object.
        var force = this.transform.forward * this.attackImpulse;
        levelObject.rigidbody.AddForce(force, ForceMode.Impulse);
    }

    public void OnControllerColliderHit(ControllerColliderHit hit)
	{
        if (hit.gameObject.tag == "LevelObject")
        {
            Movement ownMovement = GetComponent<Movement>();
            IAction currentAction = this.GetComponent<ActionController>().Action;

            // The action is compared with this object's own Dash component, so only this player's
            // active dash counts.
            if (currentAction == this.GetComponent<Dash>())
            {
                var force = this.transform.forward * dashImpulse;
                hit.gameObject.rigidbody.AddForce(force, ForceMode.Impulse);
            }
            else
            {
                // The force grows with walking speed: at 4.5 units/s and factor 0.1 it is 0.45,
                // applied as a continuous force on each contact callback.
                var force = ownMovement.Velocity * runIntoForce;
                hit.gameObject.rigidbody.AddForce(force, ForceMode.Force);
            }
        }

	}
}
