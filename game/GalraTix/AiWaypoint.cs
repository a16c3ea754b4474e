using UnityEngine;

namespace GalraTix {
    /// <summary>
    /// A point of a bot path: how long to wait on arrival, whether to jump there, and the waypoints
    /// that may follow.
    /// </summary>
    [AddComponentMenu("GalraTix/Ai/AiWaypoint")]
    public class AiWaypoint : MonoBehaviour {

        public float WaitTimer = 0f;
        public bool Jump = false;
        public AiWaypoint[] NextWaypoints;

        /// <summary>
        /// One of the next waypoints at random, or null at the end of the path.
        /// </summary>
        public AiWaypoint GetRandomNext()
        {
            if (NextWaypoints.Length == 0)
            {
                return null;
            }
            return NextWaypoints[Random.Range(0, NextWaypoints.Length)];
        }
    }
}
