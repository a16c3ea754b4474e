/*
 * Creates and tears down one global engine GameObject, held in a static field. Create builds a
 * cube and strips its renderer, collider and mesh filter so only a transform remains. It
 * optionally adds a DebugManager, then logs a warning and destroys any previous instance before
 * storing the new one.
 */
using UnityEngine;

namespace GalraTix
{
    public class Engine {

        public static GameObject EngineInstance = null;
        
        public static bool AddDebugManager = true;

        public static void Create()
        {
            GameObject new_go = GameObject.CreatePrimitive(PrimitiveType.Cube);            
            new_go.name = "TalriViaEngine";
            GameObject.Destroy(new_go.GetComponent<Renderer>());
            GameObject.Destroy(new_go.GetComponent<Collider>());
            GameObject.Destroy(new_go.GetComponent<MeshFilter>());

            if (AddDebugManager == true)
            {
                new_go.AddComponent<DebugManager>();
            }

            if (EngineInstance != null)
            {
                Debug.LogWarning("Engine already initialized!");
                GameObject.Destroy(EngineInstance);
            }

            EngineInstance = new_go;
        }

        public static void Destroy()
        {            
            GameObject.Destroy(EngineInstance);
            EngineInstance = null;
        }
    }
}
