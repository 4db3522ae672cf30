/*
 * Manages the Photon connection behind the room list and forwards its callbacks to the RoomList on
 * the same object. Enabling the component connects with the version in Global.sPhotonVer.
 * changeSever disconnects and reconnects to another region, and defers the reconnect to the
 * disconnect callback when the first attempt is refused. Failures open RoomList dialogs by code: 1
 * for connection, 2 for joining and 3 for creating.
 */
using UnityEngine;
public class RoomListNetwork : MonoBehaviour
{
    /// <summary>
    /// Set by the first room list update after each connect or region change, so only that update
    /// refreshes the list.
    /// </summary>
    private bool firstUpate = false;
    /// <summary>
    /// Region to connect to once the current disconnect finishes; null when none is waiting.
    /// </summary>
    private CloudRegionCode? nextRegion;

    void Awake()
    {

    }

    void OnEnable()
    {
        intConnect();
    }

    public void intConnect()
    {
        firstUpate = false;
        PhotonNetwork.automaticallySyncScene = true;
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.autoCleanUpPlayerObjects = true;
        // Connects only from a freshly created peer, so re-enabling the component while connected
        // does not connect again.
        if (PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated)
        {
            PhotonNetwork.ConnectUsingSettings(Global.sPhotonVer);
        }
    }

    public void changeSever(CloudRegionCode code)
    {
        firstUpate = false;
        PhotonNetwork.Disconnect();
        // Refused while the disconnect is still under way; then made once it ends.
        if (!PhotonNetwork.ConnectToRegion(code, Global.sPhotonVer))
        {
            nextRegion = code;
        }
        // The region's enum name is kept in Global.sRegionName for display elsewhere.
        Global.sRegionName = code.ToString();
    }

    void OnConnectedToMaster()
    {
        GetComponent<RoomList>().initData();
    }

    void OnLeftLobby()
    {
        Debug.Log("OnLeftLobby");
    }

    void OnJoinedLobby()
    {
        GetComponent<RoomList>().initData();
    }

    void OnConnectionFail(DisconnectCause cause)
    {
        GetComponent<RoomList>().showDialog(1);
        Debug.Log(cause.GetHashCode());
    }

    void OnJoinedRoom()
    {
        GetComponent<RoomList>().pnLoading.SetActive(false);
    }

    public void OnPhotonCreateRoomFailed()
    {
        GetComponent<RoomList>().showDialog(3);
    }

    public void OnPhotonJoinRoomFailed(object[] cause)
    {
        GetComponent<RoomList>().showDialog(2);
    }

    public void OnPhotonRandomJoinFailed()
    {
        // A failed random join falls back to RoomList.clickTop(0).
        GetComponent<RoomList>().clickTop(0);
    }

    public void OnCreatedRoom()
    {
        GetComponent<RoomList>().pnLoading.SetActive(false);
        // The creator goes straight to the Room scene. With automaticallySyncScene set, clients
        // that join later follow the master's scene.
        PhotonNetwork.LoadLevel("Room");
    }

    // update room
    public void OnReceivedRoomListUpdate()
    {
        if (!firstUpate)
        {
            firstUpate = true;
            GetComponent<RoomList>().RefreshRooms();
        }
    }
    public void OnDisconnectedFromPhoton()
    {
        Debug.Log("OnDisconnectedFromPhoton");
        if (nextRegion != null)
        {
            PhotonNetwork.ConnectToRegion(nextRegion.Value, Global.sPhotonVer);
            nextRegion = null;
        }
    }

    public void OnFailedToConnectToPhoton(object parameters)
    {
        GetComponent<RoomList>().showDialog(1);
    }
}
