using UnityEngine;

/// <summary>
/// Idle action. This action doesn't do anything and can be freely interrupted by other actions.
/// </summary>
public class Idle : MonoBehaviour, IAction
{
    #region IAction implementation

    /// <summary>
    /// Idle never claims control itself and always reports finished, so any triggered action can
    /// replace it.
    /// </summary>
    public bool WasTriggered()
    {
        return false;
    }

    public bool IsFinished()
    {
        return true;
    }

    public void Activated()
    {
    }

    public void Deactivated()
    {
    }

    #endregion IAction implementation

    public void Accept(IActionVisitor visitor)
    {
        visitor.VisitIdle(this);
    }
}
