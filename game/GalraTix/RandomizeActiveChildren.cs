/*
 * On Awake, deactivates every direct child, then activates ActiveChildren of them picked at
 * random.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalraTix {
	[AddComponentMenu("GalraTix/Utils/RandomizeActiveChildren")]
	public class RandomizeActiveChildren : MonoBehaviour {
	
		public int ActiveChildren = 1;

		void Awake() {
            List<GameObject> children = new List<GameObject>();
            Utils.GetGameObjectChildren(gameObject, children);

            // Disable all
            for (int childrenIndex = 0; childrenIndex < children.Count; childrenIndex++)
            {
                children[childrenIndex].SetActive(false);
            }

            // Randomly activate children
            for (int activeIndex = 0; activeIndex < ActiveChildren; activeIndex++)
            {
                // Picks are independent, so the same child can be chosen twice and fewer than
                // ActiveChildren may end up active.
                children[Random.Range(0, children.Count)].SetActive(true);
            }
		}
		
	}
}
