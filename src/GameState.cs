/// <summary>
/// The states of a match that Mechanics runs through.
/// </summary>
public enum GameState
{
    LevelTransition,
    Fight,
    FightToFightOver,
    FightOver
}
