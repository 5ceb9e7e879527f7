/// <summary>
/// Marks an analytics plugin. Nothing calls through it, so it names no member.
/// </summary>
public interface IOGAnalytics
{
}
