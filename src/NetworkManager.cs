/*
 * Spawns this client's networked player when the match scene starts and reacts to room and
 * connection events. Only the master client builds the bricks, so they are created once. Each
 * frame it loads the Room scene as soon as the current room is open, which is how MenuInGame's
 * dialogs send players back.
 */
using UnityEngine;
using Game.Controller;

public class NetworkManager : MonoBehaviour
{
    public string roomName = "123";
    public string playerName = "MainPlayer";
    void Start()
    {
        initPlayers();
    }

    void initPlayers()
    {
        // The pos custom property must be set and be an int index into Global.mPlayerPos.
        GameObject goPlayer = PhotonNetwork.Instantiate(playerName, Global.mPlayerPos[(int)PhotonNetwork.player.customProperties["pos"]], Quaternion.identity, 0);
        if (PhotonNetwork.player.isMasterClient)
        {
            ImportMap.Instance.initBricks();
        }
        goPlayer.GetComponent<PhotonView>().RPC("chageColor", PhotonTargets.All, 1);
    }


    void OnConnectedToMaster()
    {
    }

    void OnJoinedLobby()
    {
        // Joins roomName, or creates it hidden from the lobby list with room for four players.
        RoomOptions roomOptions = new RoomOptions() { isVisible = false, maxPlayers = 4 };
        PhotonNetwork.JoinOrCreateRoom(roomName, roomOptions, TypedLobby.Default);
    }

    void OnLeftRoom()
    {
        PhotonNetwork.LoadLevel("RoomList");
    }

    public void OnDisconnectedFromPhoton()
    {
        // Shows MenuInGame's disconnect dialog (state 2), found on the object named Script.
        GameObject.Find("Script").GetComponent<MenuInGame>().showDialog(2);
        Debug.Log("OnDisconnectedFromPhoton");
    }

    void Update()
    {
        if (PhotonNetwork.room != null && PhotonNetwork.room.open)
        {
            PhotonNetwork.LoadLevel("Room");
        }
    }
}
