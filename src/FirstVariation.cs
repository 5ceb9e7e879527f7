/// <summary>
/// A ball's side and movement; GroupJson names these by index into GroupData.FirstVariation.
/// </summary>
[System.Serializable]
public class FirstVariation
{
    public bool IsFromLeft;
    public MovementType MovementType;
}
