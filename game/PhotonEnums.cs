/*
 * Declares global Photon networking enums for regions, connection and server state,
 * authentication, joining, lobbies, matchmaking, serialization, ownership, logging and view sync,
 * plus the observer interface for view serialization.
 */
using ExitGames.Client.Photon;

public enum CloudRegionCode
{
    eu = 0,
    us = 1,
    asia = 2,
    jp = 3,
    /// <summary>
    /// Values are explicit: au is 5 and none is 4, so numeric order differs from listed order.
    /// </summary>
    au = 5,
    none = 4
}

[System.Flags]
public enum CloudRegionFlag
{
    /// <summary>
    /// Each region is a distinct power of two so regions combine with |; no member is 0.
    /// </summary>
    eu = 1,
    us = 2,
    asia = 4,
    jp = 8,
    au = 16
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication
}

public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    /// <summary>
    /// None is 255, the byte maximum, set apart from the 0 to 2 range.
    /// </summary>
    None = 255
}

/// <summary>
/// Internal, so it is visible only inside its own assembly.
/// </summary>
internal enum JoinType
{
    CreateGame,
    JoinGame,
    JoinRandomGame,
    JoinOrCreateOnDemand
}

public enum LobbyType : byte
{
    Default = 0,
    /// <summary>
    /// SqlLobby is 2, and the value 1 has no name here.
    /// </summary>
    SqlLobby = 2
}

public enum MatchmakingMode : byte
{
    FillRoom = 0,
    SerialMatching = 1,
    RandomMatching = 2
}

public enum OnSerializeRigidBody
{
    OnlyVelocity,
    OnlyAngularVelocity,
    All
}

public enum OnSerializeTransform
{
    OnlyPosition,
    OnlyRotation,
    OnlyScale,
    PositionAndRotation,
    All
}

public enum OwnershipOption
{
    Fixed,
    Takeover,
    Request
}

public enum PhotonLogLevel
{
    ErrorsOnly,
    Informational,
    Full
}

public enum ServerConnection
{
    MasterServer,
    GameServer,
    NameServer
}

public enum ViewSynchronization
{
    Off,
    ReliableDeltaCompressed,
    Unreliable,
    UnreliableOnChange
}

public interface IPunObservable
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
