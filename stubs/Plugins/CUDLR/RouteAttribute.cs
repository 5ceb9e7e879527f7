// Replacement for the CUDLR remote console: marks a static method as the handler of matching HTTP requests.
using System.Text.RegularExpressions;

namespace CUDLR
{
    /// <summary>
    /// The method (static, taking a RequestContext) answers requests whose path matches the route
    /// regex and whose HTTP method matches the methods regex.
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : System.Attribute
    {
        public Regex m_route;
        public Regex m_methods;
        public bool m_runOnMainThread;

        public RouteAttribute(string route, string methods = "(GET|HEAD)", bool runOnMainThread = true)
        {
            m_route = new Regex(route, RegexOptions.IgnoreCase);
            m_methods = new Regex("^(?:" + methods + ")$");
            m_runOnMainThread = runOnMainThread;
        }
    }
}
