// Stand-in for the engine's service packages: Analytics (custom events go to the log) and the
// in-app purchasing catalog type.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Writes the event and its data to the log.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("Analytics event " + customEventName + " {" + data + "}");
        }
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductCatalog
    {
    }
}
