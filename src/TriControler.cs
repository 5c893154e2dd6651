using UnityEngine;

/// <summary>
/// Marks the triangles below a player; Dash collects them and calls nothing on them.
/// </summary>
public class TriControler : MonoBehaviour
{
}
