/// <summary>
/// Speed change applied to one ball on top of the stage speed. Nothing comes first, so a ball
/// without a speed change is the default value.
/// </summary>
public enum SpeedType
{
    Nothing,
    Impulse,
    ImpulseEaseIn,
    ImpulseEaseOut
}
