// Stand-ins for Unity's online services (not the services): Analytics and Social print what they are
// given. No user is signed in, so an achievement report answers false.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            callback?.Invoke(false);
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics.CustomEvent " + customEventName + " " + string.Join(", ", eventData.Select(e => e.Key + "=" + e.Value)));
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Only so that `using UnityEngine.UI;` compiles; no script uses its types.
    /// </summary>
    internal static class Namespace { }
}
