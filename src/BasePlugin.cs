using UnityEngine;

/// <summary>
/// Base of every TechMgr plugin. A plugin does nothing until TechMgr calls its Init; pause and
/// backdoor registration also come from TechMgr only.
/// </summary>
public class BasePlugin : MonoBehaviour
{
    protected bool m_logEnabled = false;

    public virtual bool LogEnabled { get { return m_logEnabled; } set { m_logEnabled = value; } }

    public bool IsCorePlugin { get; set; }

    public virtual void Init()
    {
    }

    public virtual void _OnApplicationPause(bool pauseStatus)
    {
    }

    public virtual void _RegisterBackdoor()
    {
    }
}
