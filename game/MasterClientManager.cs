/*
 * Keeps a Photon room's master client responsive. Every 10 to 11 seconds each client writes
 * PhotonNetwork.time into its own player properties as a heartbeat. If the master client's last
 * heartbeat is more than 55 seconds from the local time, each client picks, among players heard
 * from within 15 seconds, the one with the lowest player ID. Only the picked client calls
 * SetMasterClient on itself, so clients with the same view agree on one choice.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MasterClientManager : MonoBehaviour 
{
	//-------------------------------------------
    // Private / Protected
    //-------------------------------------------
    private const double MaxTimeDifferenceToChangeMasterClient = 55.0;
    private const float UpdateTimeTimer = 10f;
    
    private float timer = 0.0f;
    private List<MCPlayer> players = new List<MCPlayer>();

    /// <summary>
    /// GetTimeDiff treats this as the period at which the network time wraps; the half value
    /// decides which way round the difference is shorter.
    /// </summary>
    private const double MAX_TIME_VALUE = 4.2949675E+06;
    private const double HALF_MAX_TIME_VALUE = 2.14748375E+06;

    public class MCPlayer
    {
        public PhotonPlayer photonPlayer;
        public double timeDiff;

        public MCPlayer(PhotonPlayer _player, double _timeDiff)
        {
            photonPlayer = _player;
            timeDiff = _timeDiff;
        }
    }

    //-------------------------------------------
    // MonoBehavior Functions
    //-------------------------------------------
    private void Start () 
	{
	
	}
	
	private void Update () 
	{
        // Runs only while in a room with an assigned player ID.
        if (PhotonNetwork.connected == true && PhotonNetwork.room != null && PhotonNetwork.player != null && PhotonNetwork.player.ID != -1)
        {
            UpdateMCManager();
        }
	}
    
    //-------------------------------------------
    // Private / Protected Functions
    //-------------------------------------------
    private void UpdateMCManager()
    {
        if (timer > 0)
        {
            timer -= Time.unscaledDeltaTime; 
        }
        else
        {
            // Random.Range with ints excludes the maximum, so this adds 0 or 1 second, spreading
            // heartbeats across clients.
            timer = UpdateTimeTimer + Random.Range(0, 2);

            Hashtable _myProperties = new Hashtable()
            {
                { "MasterClientManagerTime", PhotonNetwork.time }
            };

            PhotonNetwork.player.SetCustomProperties(_myProperties);

            // A master client with no heartbeat yet counts as time 0, which is normally far from
            // now and so starts a check.
            double _masterClientTime = 0;
            if (PhotonNetwork.masterClient != null && PhotonNetwork.masterClient.customProperties["MasterClientManagerTime"] != null)
            {
                _masterClientTime = (double)PhotonNetwork.masterClient.customProperties["MasterClientManagerTime"];
            }
            // check if needed to change the master client
            if (GetTimeDiff(_masterClientTime, PhotonNetwork.time) > MaxTimeDifferenceToChangeMasterClient)
            {
                // master client doesn't proccess anything. Make another player master client!
                players.Clear();

                foreach (PhotonPlayer _photonPlayer in PhotonNetwork.playerList)
                {
                    double _playerDiff = 0;

                    if (_photonPlayer.customProperties["MasterClientManagerTime"] != null)
                    {
                        _playerDiff = (double)_photonPlayer.customProperties["MasterClientManagerTime"];
                    }

                    players.Add(new MCPlayer(_photonPlayer, GetTimeDiff(_playerDiff, PhotonNetwork.time)));
                }

                // Sorts by descending heartbeat age; the pick below does not depend on this order
                // because it compares player IDs.
                players.Sort(SortPlayers);

                MCPlayer _newMasterClientPlayer = null;
                
                foreach (MCPlayer _player in players)
                {
                    // Only players with a heartbeat within the last 15 seconds are candidates, and
                    // the lowest ID wins.
                    if (_player.timeDiff <= 15)
                    {
                        if (_newMasterClientPlayer == null || _newMasterClientPlayer.photonPlayer.ID > _player.photonPlayer.ID)
                        {
                            _newMasterClientPlayer = _player;
                        }
                    }
                }

                if (_newMasterClientPlayer != null && _newMasterClientPlayer.photonPlayer == PhotonNetwork.player)
                {
                    PhotonNetwork.SetMasterClient(PhotonNetwork.player);
                }
            }
        }
    }

    private static int SortPlayers(MCPlayer A, MCPlayer B)
    {
        double _result = B.timeDiff - A.timeDiff;

        if (_result > 0)
        {
            return 1;
        }
        else if (_result < 0)
        {
            return -1;
        }

        return 0;
    }

    /// <summary>
    /// Gives the absolute distance between two times on the wrapping clock. Example: time1 = 10 and
    /// time2 = 4294957 give a raw diff of -4294947, which is below minus half the period; adding
    /// 4294967.5 gives 20.5.
    /// </summary>
    private double GetTimeDiff(double time1, double time2)
    {
        double diff = time1 - time2;

        if (diff < -HALF_MAX_TIME_VALUE)
        {
            diff += MAX_TIME_VALUE;
        }

        if (diff > HALF_MAX_TIME_VALUE)
        {
            diff -= MAX_TIME_VALUE;
        }

        return diff >= 0 ? diff : -diff;
    }
}
