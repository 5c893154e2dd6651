using UnityEngine;

public class MoveTrailController : MonoBehaviour {

    public float maxWidth; // width of trail when ready to dash
    public float minWidth; // width of trail after dashing
    
    float currentWidth;
    Dash playerDash;
    TrailRenderer trail;

	// Use this for initialization
	void Start () {
        playerDash = GetComponentInParent<Dash>();
        currentWidth = maxWidth;
        trail = GetComponent<TrailRenderer>();
	}

    public void setCurrentWidth(float width)
    {
        currentWidth = width;
    }

	void Update () {
        
	    // adjust width of trail
        if(playerDash.cooldownTimeout.IsRunning())
        {
            // Width grows linearly from minWidth toward maxWidth as the cooldown runs out.
            // Example: cooldown 2 with 0.5 seconds left gives 75% of the way.
            currentWidth = Mathf.Lerp(minWidth, maxWidth, (playerDash.dashCooldown - playerDash.cooldownTimeout.RemainingTime) / playerDash.dashCooldown);

            //reduce time so they dont overlap. Value between 0.05 & 0.13 
            trail.time = 0.05f;
        }
        else
        {
            currentWidth = maxWidth;
            trail.time = 0.13f;
        }
        trail.startWidth = currentWidth;
	}
}
