// Stand-in for the Fabric crash reporting service: there is none here.
using UnityEngine;

namespace Fabric.Runtime
{
    public static class Fabric
    {
        public static void Initialize()
        {
            Debug.Log("[Fabric] Crash reporting is not available here.");
        }
    }
}
