using UnityEngine;

namespace GalraTix
{
    /// <summary>
    /// Added by Engine.Create when AddDebugManager is true.
    /// </summary>
    public class DebugManager : MonoBehaviour
    {
        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        private void OnDestroy()
        {
        }		

        private void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void FixedUpdate()
        {

        }		
        
    }
}
