/// <summary>
/// Decides what an action does to the opponent's current action.
/// </summary>
public interface IActionVisitor
{
    void VisitIdle(Idle idle);
    void VisitDash(Dash dash);
    void VisitBlock(Block block);
    void VisitAttack(Attack attack);
}
