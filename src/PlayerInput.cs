using UnityEngine;

/// <summary>
/// Reads a player's keys, chosen by the player's tag.
/// </summary>
public class PlayerInput : MonoBehaviour
{
    // up, left, down, right, attack, block, dash
    private static readonly string[] P1_KEYS = { "w", "a", "s", "d", "f", "g", "h" };
    private static readonly string[] P2_KEYS = { "up", "left", "down", "right", "k", "l", "j" };

    /// <summary>
    /// A unit direction in the XZ plane, zero when no move key is held.
    /// </summary>
    public Vector3 moveAxis
    {
        get
        {
            string[] keys = this.Keys();
            float x = (Input.GetKey(keys[3]) ? 1 : 0) - (Input.GetKey(keys[1]) ? 1 : 0);
            float z = (Input.GetKey(keys[0]) ? 1 : 0) - (Input.GetKey(keys[2]) ? 1 : 0);
            return new Vector3(x, 0, z).normalized;
        }
    }

    public bool attacked
    {
        get
        {
            return Input.GetKeyDown(this.Keys()[4]);
        }
    }

    public bool blocked
    {
        get
        {
            return Input.GetKeyDown(this.Keys()[5]);
        }
    }

    public bool blocking
    {
        get
        {
            return Input.GetKey(this.Keys()[5]);
        }
    }

    public bool dashed
    {
        get
        {
            return Input.GetKeyDown(this.Keys()[6]);
        }
    }

    private string[] Keys()
    {
        return tag == "P1" ? P1_KEYS : P2_KEYS;
    }
}
