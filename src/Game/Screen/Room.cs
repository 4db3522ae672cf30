using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Screen
{
    /// <summary>
    /// Waiting room: gives the player a free slot and his colour, lists the room's players, lets
    /// him pick a colour, and lets the master start the match.
    /// </summary>
    public class Room : MonoBehaviour
    {
        public Text txtPlayers;
        public Image imgColor;

        void Start()
        {
            global::Room room = PhotonNetwork.room;
            if (room == null)
            {
                return;
            }
            // "pos" picks the spawn point in Main (NetworkManager), so it must be set before the
            // match loads.
            int pos = freeSlot();
            int color = PlayerPrefs.GetInt(Global.KEY_PLAYER_COLOR);
            PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "pos", pos }, { "color", color } });
            imgColor.color = Global.mPlayerColors[color];

            object map = room.customProperties["map"];
            Global.map = map == null ? 0 : (int)map;
            showPlayers();
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                clickBack();
            }
        }

        // Whether another player of the room holds slot pos.
        bool isTaken(int pos)
        {
            foreach (PhotonPlayer p in PhotonNetwork.playerList)
            {
                object other = p.customProperties["pos"];
                if (p != PhotonNetwork.player && other != null && (int)other == pos)
                {
                    return true;
                }
            }
            return false;
        }

        // The first slot below sMaxPlayer that no other player holds; 0 if none is free.
        int freeSlot()
        {
            for (int i = 0; i < Global.sMaxPlayer; i++)
            {
                if (!isTaken(i))
                {
                    return i;
                }
            }
            return 0;
        }

        // One line per player: slot (from 1), name, and the master marked.
        void showPlayers()
        {
            string list = string.Empty;
            foreach (PhotonPlayer p in PhotonNetwork.playerList)
            {
                object pos = p.customProperties["pos"];
                list += (pos == null ? "-" : ((int)pos + 1).ToString()) + ". " + p.name;
                if (p.isMasterClient)
                {
                    list += " (master)";
                }
                list += "\n";
            }
            txtPlayers.text = list.TrimEnd('\n');
        }

        //
        // C L I C K
        //
        public void clickColor(int i)
        {
            AudioManager.Instance.PlayClick();
            PlayerPrefs.SetInt(Global.KEY_PLAYER_COLOR, i);
            PhotonNetwork.player.SetCustomProperties(new Hashtable() { { "color", i } });
            imgColor.color = Global.mPlayerColors[i];
        }

        /// <summary>
        /// Only the master starts: closing the room marks the match as running, and
        /// automaticallySyncScene carries the level to the others.
        /// </summary>
        public void clickStart()
        {
            if (PhotonNetwork.isMasterClient)
            {
                AudioManager.Instance.PlayClick();
                PhotonNetwork.room.open = false;
                PhotonNetwork.LoadLevel("Main");
            }
            else
            {
                AudioManager.Instance.PlayError();
            }
        }

        public void clickBack()
        {
            AudioManager.Instance.PlayClick();
            PhotonNetwork.LeaveRoom();
        }

        void OnLeftRoom()
        {
            PhotonNetwork.LoadLevel("RoomList");
        }
    }
}
