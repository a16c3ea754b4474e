/*
 * Collects child GameObjects into a list supplied by the caller, appending to it without clearing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalraTix {
    public class Utils
    {
        /// <summary>
        /// Depth first: each child is added, then all its descendants, before the next sibling.
        /// </summary>
        public static void GetGameObjectChildrenRecursively(GameObject obj, List<GameObject> children)
        {
            foreach (Transform t in obj.transform)
            {
                children.Add(t.gameObject);
                GetGameObjectChildrenRecursively(t.gameObject, children);
            }
        }

        public static void GetGameObjectChildren(GameObject obj, List<GameObject> children)
        {
            foreach (Transform t in obj.transform)
            {
                children.Add(t.gameObject);
            }
        }     
    }
}
