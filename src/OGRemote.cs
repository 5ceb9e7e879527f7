using UnityEngine;

/// <summary>
/// Remote configuration. Nothing fetches remote values, so Config holds RemoteConfig's defaults.
/// </summary>
public class OGRemote : BasePlugin
{
    public RemoteConfig Config = null;

    public override void Init()
    {
        Config = new RemoteConfig();

        if (m_logEnabled) Debug.Log("[OGRemote].Init: using the local defaults (" + Config.ConfigSource + ", version " + Config.ConfigVersion + ").");
    }
}
