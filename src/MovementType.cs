/// <summary>
/// How a ball travels: Slow bounces several times on the way and uses the slow sprite sequences;
/// Normal and Fast use the fast ones.
/// </summary>
public enum MovementType
{
    Normal,
    Fast,
    Slow
}
