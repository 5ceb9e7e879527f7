using System.Text;
using UnityEngine;

/// <summary>
/// Hands dialogs and shares to the native layer. On this platform the native layer is the log: a
/// dialog is logged with its numbered buttons, and the answer comes back as the message
/// OnAlertDismissed sent to this object (~OGNativeHelper).
/// </summary>
public class OGNativeHelper : BasePlugin
{
    OnAlertDismissedDelegate m_onAlertDismissed = null;

    #region Public API

    public string GetUniqueDeviceID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public void ShowAlert(string title, string message, string button, OnAlertDismissedDelegate callback)
    {
        ShowNativeAlert(title, message, new string[] { button }, callback);
    }

    public void ShowAlert(string title, string message, string button0, string button1, OnAlertDismissedDelegate callback)
    {
        ShowNativeAlert(title, message, new string[] { button0, button1 }, callback);
    }

    /// <summary>
    /// Invites the player to share the game: button 0 declines, button 1 shares.
    /// </summary>
    public void ShowViralAlert(OnAlertDismissedDelegate callback)
    {
        ShowNativeAlert("Share with Friends", "Enjoying " + OGKey.AppShortNameOnDevice + "? Share it with your friends!",
            new string[] { "Later", "Share" }, callback);
    }

    /// <summary>
    /// Sent by the native layer when the alert is dismissed. The kept callback is cleared before it
    /// runs, so it may show the next alert.
    /// </summary>
    public void OnAlertDismissed(string buttonIndex)
    {
        int index;
        if (!int.TryParse(buttonIndex, out index))
        {
            Debug.LogError("[OGNativeHelper].OnAlertDismissed: not a button index: " + buttonIndex);
            return;
        }

        OnAlertDismissedDelegate callback = m_onAlertDismissed;
        m_onAlertDismissed = null;

        if (callback == null)
        {
            if (m_logEnabled) Debug.Log("[OGNativeHelper].OnAlertDismissed: no alert is waiting for an answer.");
            return;
        }

        if (m_logEnabled) Debug.Log("[OGNativeHelper].OnAlertDismissed: button " + index);
        callback(index);
    }

    public void TakeScreenshotAndShare(string text, string url)
    {
        Debug.Log("[OGNativeHelper] Share: screenshot with \"" + OneLine(text) + "\" " + url);
    }

    #endregion

    #region Private Method

    void ShowNativeAlert(string title, string message, string[] buttons, OnAlertDismissedDelegate callback)
    {
        m_onAlertDismissed = callback;

        StringBuilder line = new StringBuilder();
        line.Append("[OGNativeHelper] Alert: \"").Append(OneLine(title)).Append("\" \"").Append(OneLine(message)).Append("\"");
        for (int i = 0; i < buttons.Length; i++)
        {
            line.Append(" [").Append(i).Append("] ").Append(buttons[i]);
        }
        line.Append(" (answer: send ").Append(gameObject.name).Append(" OnAlertDismissed <index>)");

        Debug.Log(line.ToString());
    }

    static string OneLine(string text)
    {
        return text == null ? string.Empty : text.Replace("\r", string.Empty).Replace("\n", "\\n");
    }

    #endregion
}
