/// <summary>
/// Where OGBackdoor puts its knob on the screen.
/// </summary>
public enum BackdoorKnobPosition
{
    TopRight,
}
