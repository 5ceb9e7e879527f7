/// <summary>
/// A ball's speed change; GroupJson names these by index into GroupData.SecondVariation.
/// </summary>
[System.Serializable]
public class SecondVariation
{
    public SpeedType SpeedType;
}
