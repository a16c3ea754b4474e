// Stand-in for the Photon (PUN) client and, in-process, for its server (not Photon): rooms that
// players join, their custom properties, the master client, and the server time in seconds, kept
// from a 32-bit millisecond counter so that it wraps as the real one does.
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    /// <summary>
    /// A missing key reads as null.
    /// </summary>
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out object value) ? value : null;
            set => base[key] = value;
        }
    }
}

public class PhotonPlayer
{
    public PhotonPlayer(int id) { ID = id; }

    public int ID { get; }
    public ExitGames.Client.Photon.Hashtable customProperties { get; } = new ExitGames.Client.Photon.Hashtable();

    /// <summary>
    /// Merges the given properties into the player's.
    /// </summary>
    public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> entry in propertiesToSet) customProperties[entry.Key] = entry.Value;
    }
}

/// <summary>
/// A room on the stand-in server. Players join it in turn, with rising IDs; the first is master.
/// </summary>
public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer master;

    public Room(string name) { this.name = name; }

    public string name { get; }

    public PhotonPlayer Join()
    {
        PhotonPlayer joined = new PhotonPlayer(players.Count + 1);
        players.Add(joined);
        master ??= joined;
        return joined;
    }
}

public class PhotonStream { }

public class PhotonMessageInfo { }

public static class PhotonNetwork
{
    /// <summary>
    /// The host's part: what the server's millisecond clock read when the game's time began.
    /// </summary>
    public static long serverClockStart;

    public static bool connected { get; private set; }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; private set; }
    public static PhotonPlayer masterClient => room?.master;
    public static PhotonPlayer[] playerList => room == null ? new PhotonPlayer[0] : room.players.ToArray();
    public static double time => unchecked((uint)(serverClockStart + (long)(Time.unscaledTime * 1000.0))) / 1000.0;

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (room == null) return false;
        room.master = masterClientPlayer;
        return true;
    }

    /// <summary>
    /// The host's part: connects and joins the room as its next player.
    /// </summary>
    public static void JoinRoom(Room roomToJoin)
    {
        connected = true;
        room = roomToJoin;
        player = roomToJoin.Join();
    }

    /// <summary>
    /// Leaves the room and sends OnDisconnectedFromPhoton to every script.
    /// </summary>
    public static void Disconnect()
    {
        connected = false;
        room = null;
        player = null;
        Scene.Broadcast("OnDisconnectedFromPhoton", null, false);
    }
}
