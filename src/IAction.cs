/// <summary>
/// An action of a player, run by its ActionController.
/// </summary>
public interface IAction
{
    bool WasTriggered();
    bool IsFinished();
    void Activated();
    void Deactivated();
    void Accept(IActionVisitor visitor);
}
