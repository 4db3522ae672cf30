using System.Collections;
using System.Collections.Generic;
using Game.Model;
using Game.View;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Online lobby screen: region, room list, create, quick join and refresh, and the error dialog.
/// RoomListNetwork on the same object hands it Photon's lobby callbacks.
/// </summary>
public class RoomList : MonoBehaviour
{
    public Text txtRegion;
    public GameObject pnLoading;
    public GameObject pnDialog;
    // Each child is a row button with a Button, a ButtonData whose pos is its row, and a Text as
    // child 0.
    public GameObject pnRooms;
    private List<RoomModel> mRooms = new List<RoomModel>();

    // Set up in Awake, not Start: the lobby callbacks can reach this screen before its Start runs.
    void Awake()
    {
        txtRegion.text = Global.sRegionName;
        pnDialog.SetActive(false);
        // Loading shows until the lobby answers (initData hides it).
        pnLoading.SetActive(PhotonNetwork.connectionStateDetailed != PeerState.JoinedLobby);
        setPlayerName();
        showRooms();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            clickBack();
        }
    }

    public void initData()
    {
        txtRegion.text = Global.sRegionName;
        pnLoading.SetActive(false);
        RefreshRooms();
    }

    public void RefreshRooms()
    {
        RoomInfo[] rooms = PhotonNetwork.GetRoomList();
        mRooms.Clear();
        for (int i = 0; i < rooms.Length; i++)
        {
            RoomModel model = new RoomModel();
            model.pos = i;
            model.name = rooms[i].name;
            // 0 open, 1 playing (closed while a match runs).
            model.state = rooms[i].open ? 0 : 1;
            object map = rooms[i].customProperties["map"];
            model.map = map == null ? 0 : (int)map;
            model.size = rooms[i].maxPlayers;
            model.curSize = rooms[i].playerCount;
            mRooms.Add(model);
        }
        showRooms();
    }

    // Rows beyond the rooms are hidden; rooms beyond the rows are not shown.
    void showRooms()
    {
        for (int i = 0; i < pnRooms.transform.childCount; i++)
        {
            Transform row = pnRooms.transform.GetChild(i);
            if (i < mRooms.Count)
            {
                RoomModel model = mRooms[i];
                row.GetChild(0).GetComponent<Text>().text = model.name + " - " + model.curSize + "/" + model.size
                    + " - " + (model.state == 0 ? "open" : "playing") + " - map " + model.map;
                row.gameObject.SetActive(true);
            }
            else
            {
                row.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// State picks the message: 1 the server can't be reached, 2 the room can't be joined, 3 the
    /// room can't be made. OK and Cancel close it; on 1 both go back to Home.
    /// </summary>
    public void showDialog(int state)
    {
        if (!pnDialog.activeSelf)
        {
            AudioManager.Instance.PlayError();
            pnLoading.SetActive(false);
            var txt = pnDialog.transform.GetChild(0).GetChild(0).GetComponent<Text>();
            var btnOK = pnDialog.transform.GetChild(0).GetChild(1).GetComponent<Button>();
            var btnCancel = pnDialog.transform.GetChild(0).GetChild(2).GetComponent<Button>();
            btnOK.onClick.RemoveAllListeners();
            btnCancel.onClick.RemoveAllListeners();
            btnOK.onClick.AddListener(() => closeDialog(state));
            btnCancel.onClick.AddListener(() => closeDialog(state));
            switch (state)
            {
                case 1:
                    txt.text = "Can't reach the server";
                    break;
                case 2:
                    txt.text = "Can't join this room";
                    break;
                case 3:
                    txt.text = "Can't create this room";
                    break;
            }
            pnDialog.SetActive(true);
        }
    }

    void closeDialog(int state)
    {
        pnDialog.SetActive(false);
        if (state == 1)
        {
            StartCoroutine(changePage("Home"));
        }
        else
        {
            AudioManager.Instance.PlayClick();
        }
    }

    //
    // C L I C K
    //

    /// <summary>0 creates a room, 1 joins a random one, 2 refreshes the list.</summary>
    public void clickTop(int i)
    {
        AudioManager.Instance.PlayClick();
        switch (i)
        {
            case 0:
                // The room is named after the player, so a second room of his fails with dialog 3.
                RoomOptions options = new RoomOptions() { isVisible = true, maxPlayers = Global.sMaxPlayer };
                options.customRoomProperties = new Hashtable() { { "map", Global.map } };
                options.customRoomPropertiesForLobby = new string[] { "map" };
                pnLoading.SetActive(true);
                PhotonNetwork.CreateRoom(setPlayerName(), options, TypedLobby.Default);
                break;
            case 1:
                // No open room with space falls back on creating one (OnPhotonRandomJoinFailed).
                pnLoading.SetActive(true);
                PhotonNetwork.JoinRandomRoom();
                break;
            case 2:
                RefreshRooms();
                break;
        }
    }

    public void clickRoom(ButtonData data)
    {
        if (data.pos < mRooms.Count)
        {
            AudioManager.Instance.PlayClick();
            pnLoading.SetActive(true);
            PhotonNetwork.JoinRoom(mRooms[data.pos].name);
        }
    }

    public void clickBack()
    {
        PhotonNetwork.Disconnect();
        StartCoroutine(changePage("Home"));
    }

    // The saved player name, or a new "Player" + number saved on first use; also Photon's name.
    string setPlayerName()
    {
        string name = PlayerPrefs.GetString(Global.KEY_PLAYER_NAME);
        if (string.IsNullOrEmpty(name))
        {
            name = "Player" + Random.Range(1000, 10000);
            PlayerPrefs.SetString(Global.KEY_PLAYER_NAME, name);
        }
        PhotonNetwork.playerName = name;
        return name;
    }

    IEnumerator changePage(string name)
    {
        AudioManager.Instance.PlayClick();
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene(name);
    }
}
