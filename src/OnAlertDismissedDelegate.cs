/// <summary>
/// Called once when a native alert is dismissed, with the index of the button pressed.
/// </summary>
public delegate void OnAlertDismissedDelegate(int buttonIndex);
