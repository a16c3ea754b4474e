using UnityEngine;

/// <summary>
/// Marks a ragdoll left by a death; the room removes every one when a round restarts.
/// </summary>
public class RagdollController : MonoBehaviour
{
}
