/*
 * Shared pathfinding contracts: option enums, node callback delegates, and graph interfaces for
 * building funnel corridors, enumerating nodes, linecasting and updating areas, plus small plain
 * data structs for avoidance lines and voxel output. The interfaces and delegates only fix
 * signatures, so every behavior comes from the implementing graphs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public enum ColliderType
    {
        Sphere,
        Capsule,
        Ray
    }

    public delegate void GraphNodeDelegate(GraphNode node);

    /// <summary>
    /// Unlike GraphNodeDelegate it returns a bool; INavmesh.GetNodes takes this form.
    /// </summary>
    public delegate bool GraphNodeDelegateCancelable(GraphNode node);

    public enum HeuristicOptimizationMode
    {
        None,
        Random,
        RandomSpreadOut,
        Custom
    }

    public interface IFunnelGraph
    {
        /// <summary>
        /// sIndex and eIndex select a span of path, and the caller supplies the left and right
        /// lists.
        /// </summary>
        void BuildFunnelCorridor(List<GraphNode> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);

        void AddPortal(GraphNode n1, GraphNode n2, List<Vector3> left, List<Vector3> right);
    }

    public interface INavmesh
    {
        void GetNodes(GraphNodeDelegateCancelable del);
    }

    public interface IRaycastableGraph
    {
        bool Linecast(Vector3 start, Vector3 end);

        /// <summary>
        /// Each overload adds one argument to the previous one: a hint node, then an out hit
        /// record, then a trace list.
        /// </summary>
        bool Linecast(Vector3 start, Vector3 end, GraphNode hint);

        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);

        bool Linecast(Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
    }

    public interface IUpdatableGraph
    {
        void UpdateArea(GraphUpdateObject o);

        void UpdateAreaInit(GraphUpdateObject o);

        /// <summary>
        /// The returned value picks the Unity thread, a separate thread, or a separate thread with
        /// Unity-side initialisation.
        /// </summary>
        GraphUpdateThreading CanUpdateAsync(GraphUpdateObject o);
    }

    public enum NumNeighbours
    {
        Four,
        Eight
    }

    public enum RayDirection
    {
        Up,
        Down,
        Both
    }
}

namespace Pathfinding.RVO
{
    /// <summary>
    /// A plain value type that pairs a point with a direction, both as Vector2.
    /// </summary>
    public struct Line
    {
        public Vector2 point;
        public Vector2 dir;
    }
}

namespace Pathfinding.Util
{
    public interface IAstarPooledObject
    {
        void OnEnterPool();
    }
}

namespace Pathfinding.Voxels
{
    /// <summary>
    /// nverts is held as its own field next to the verts and rverts arrays.
    /// </summary>
    public struct VoxelContour
    {
        public int nverts;
        public int[] verts;
        public int[] rverts;
        public int reg;
        public int area;
    }

    public struct VoxelMesh
    {
        public Int3[] verts;
        public int[] tris;
    }
}
