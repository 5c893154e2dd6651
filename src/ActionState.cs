/// <summary>
/// The phases of an ActionTimer; Inactive while it is not running.
/// </summary>
public enum ActionState
{
    Inactive,
    Anticipation,
    Action,
    Cooldown
}
