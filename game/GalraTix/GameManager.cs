/*
 * Holds the global LOD settings that FadeLod reads, through a static Instance. The first
 * GameManager to wake becomes Instance, and any later one logs an error and keeps running without
 * replacing it.
 */
using UnityEngine;

namespace GalraTix {
    [AddComponentMenu("GalraTix/Managers/GameManager")]
    public class GameManager : MonoBehaviour {

        public float ObjectsLodStart = 25f;
        public float ObjectsLodEnd = 50f;
        public bool  ObjectsLodEnableFade = false;
        public bool  ObjectsLodEnableScale = false;

        public static GameManager Instance = null;

        void Awake() {
            if (GameManager.Instance == null) {                
                GameManager.Instance = this;                                           
            }
            else {
                Debug.LogError("Error GameManager has more then one instance.");
            }
        }        

    }
}
