using UnityEngine;
using Facebook.Unity;

public class OGFacebook : BasePlugin
{
    public override void Init()
    {
        FB.Init(OnInitComplete);
    }

    /// <summary>
    /// True for a null result or one carrying an error; the tag and the error are logged when
    /// LogEnabled.
    /// </summary>
    public bool IsFBResultGetError(IResult result, string tag)
    {
        if (result == null)
        {
            if (m_logEnabled) Debug.Log(tag + ": error, no result.");
            return true;
        }

        if (!string.IsNullOrEmpty(result.Error))
        {
            if (m_logEnabled) Debug.Log(tag + ": error = " + result.Error);
            return true;
        }

        return false;
    }

    void OnInitComplete()
    {
        if (m_logEnabled) Debug.Log("[OGFacebook].OnInitComplete: Facebook SDK initialized.");
    }
}
