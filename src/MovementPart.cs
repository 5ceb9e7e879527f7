/// <summary>
/// Part of a ball's movement that a MovementControl overrides. Only used as a field type in
/// StageSet.cs; no values are used by the game.
/// </summary>
public enum MovementPart
{
}
