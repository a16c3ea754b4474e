using UnityEngine;

namespace GalraTix {
    /// <summary>
    /// An event passed to a Brain's goals by name, with an optional point (such as where gunfire came
    /// from).
    /// </summary>
    public class AIGenericEvent
    {
        public string eventName;
        public Vector3 dataVector;

        public AIGenericEvent(string name, Vector3 data = default(Vector3))
        {
            eventName = name;
            dataVector = data;
        }
    }
}
