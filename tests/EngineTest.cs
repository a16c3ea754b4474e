using System;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty scene and fails when a script threw.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception: "));
        Host.Reset();
    }

    protected static GameObject Make(string name, Vector3 position = default(Vector3), Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    protected static GameObject Box(string name, Vector3 position, Vector3 size, string tag = "Untagged")
    {
        GameObject go = Make(name, position);
        go.tag = tag;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }
}

/// <summary>
/// Records the messages that the game's scripts send to a GameObject.
/// </summary>
public class MessageRecorder : MonoBehaviour
{
    public System.Collections.Generic.List<string> received = new System.Collections.Generic.List<string>();
    public System.Collections.Generic.List<HitBox.HitBoxDamage> damage = new System.Collections.Generic.List<HitBox.HitBoxDamage>();

    void ApplyDamage(HitBox.HitBoxDamage hit) => damage.Add(hit);
    void Jump() => received.Add("Jump");
    void OnLadder() => received.Add("OnLadder");
    void OffLadder(Vector3 movement) => received.Add("OffLadder");
}
