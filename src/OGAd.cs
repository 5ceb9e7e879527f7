/// <summary>
/// Switched off by OGKey and never called: only a plugin.
/// </summary>
public class OGAd : BasePlugin
{
}
