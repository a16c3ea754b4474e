/*
 * Declares namespace-free delegates for path, graph, node, scan and progress callbacks, and enums
 * for connection kinds, graph debug display, update threading, heuristics, path results, logging
 * and path lifecycle.
 */
using UnityEngine;

public delegate Vector3[] GetNextTargetDelegate(Pathfinding.Path p, Vector3 currentPosition);

public delegate void NodeDelegate(Pathfinding.GraphNode node);

public delegate void OnGraphDelegate(Pathfinding.NavGraph graph);

public delegate void OnPathDelegate(Pathfinding.Path p);

public delegate void OnScanDelegate(AstarPath script);

public delegate void OnScanStatus(Pathfinding.Progress progress);

public delegate void OnVoidDelegate();

public enum ConnectionType
{
    Connection,
    ModifyNode
}

public enum GraphDebugMode
{
    Areas,
    G,
    H,
    F,
    Penalty,
    Connections,
    Tags
}

public enum GraphUpdateThreading
{
    UnityThread,
    SeparateThread,
    SeparateAndUnityInit
}

public enum Heuristic
{
    Manhattan,
    DiagonalManhattan,
    Euclidean,
    None
}

/// <summary>
/// NotCalculated is 0, so a default PathCompleteState reads as not calculated.
/// </summary>
public enum PathCompleteState
{
    NotCalculated,
    Error,
    Complete,
    Partial
}

public enum PathLog
{
    None,
    Normal,
    Heavy,
    InGame,
    OnlyErrors
}

public enum PathState
{
    /// <summary>
    /// Values run from 0 for Created to 4 for Returned, in the listed order.
    /// </summary>
    Created,
    PathQueue,
    Processing,
    ReturnQueue,
    Returned
}
