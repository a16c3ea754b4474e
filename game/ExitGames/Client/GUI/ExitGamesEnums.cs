/*
 * Declares a gizmo shape enum and two byte-backed Photon enums, one of them a flags set.
 */
namespace ExitGames.Client.GUI
{
    public enum GizmoType
    {
        WireSphere,
        Sphere,
        WireCube,
        Cube
    }
}

namespace ExitGames.Client.Photon
{
    [System.Flags]
    public enum PropertyTypeFlag : byte
    {
        None = 0,
        Game = 1,
        Actor = 2,
        /// <summary>
        /// GameAndActor equals Game | Actor, so both bit tests succeed on it.
        /// </summary>
        GameAndActor = 3
    }

    public enum ReceiverGroup : byte
    {
        Others = 0,
        All = 1,
        MasterClient = 2
    }
}
