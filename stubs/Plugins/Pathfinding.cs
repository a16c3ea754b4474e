// Stand-in for the A* Pathfinding plug-in (not the plug-in): the types that the game's declarations
// name, empty, as nothing calls into them.
namespace Pathfinding
{
    public class GraphNode { }

    public class Path { }

    public class NavGraph { }

    public struct Progress { }

    public struct GraphHitInfo { }

    public class GraphUpdateObject { }

    public struct Int3 { }
}

public class AstarPath { }
