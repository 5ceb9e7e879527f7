/*
 * Reads Unity's Application.platform to tell Android from iOS, and Application.systemLanguage to
 * give the device language as the enum member's name.
 */
using UnityEngine;

public static class OGPlatform
{
    public static bool IsAndroid
    {
        get { return Application.platform == RuntimePlatform.Android; }
    }

    public static bool IsIOS
    {
        get { return Application.platform == RuntimePlatform.IPhonePlayer; }
    }

    /// <summary>
    /// The device language's English name, e.g. "English".
    /// </summary>
    public static string LanguageName
    {
        get { return Application.systemLanguage.ToString(); }
    }
}
