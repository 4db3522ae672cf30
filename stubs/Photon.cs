// Stand-in for Photon PUN and its cloud server: one local client and an in-memory server, no network.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>Marks a method that PhotonView.RPC may call.</summary>
public class PunRPC : Attribute
{
}

public enum PeerState { PeerCreated, ConnectingToMasterserver, ConnectedToMaster, JoinedLobby, Joining, Joined, Leaving, Disconnecting }

public enum CloudRegionCode { eu, us, asia, jp, au }

public enum DisconnectCause { ExceptionOnConnect, TimeoutDisconnect, DisconnectByServer, Exception }

public enum PhotonTargets { All, Others, MasterClient }

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RoomOptions
{
	public bool isVisible = true;
	/// <summary>0 means no limit.</summary>
	public byte maxPlayers;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

public class PhotonPlayer
{
	internal Room room;
	public int ID { get; internal set; }
	public string name = "";
	public Hashtable customProperties { get; private set; }
	public bool isMasterClient { get { return room != null && room.masterClientId == ID; } }

	public PhotonPlayer()
	{
		ID = -1;
		customProperties = new Hashtable();
	}

	/// <summary>Merges into customProperties; a null value removes its key.</summary>
	public void SetCustomProperties(Hashtable properties)
	{
		foreach (DictionaryEntry e in properties)
		{
			if (e.Value == null)
			{
				customProperties.Remove(e.Key);
			}
			else
			{
				customProperties[e.Key] = e.Value;
			}
		}
	}
}

public class RoomInfo
{
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
	public string name { get; internal set; }
	public bool open { get; set; }
	public bool visible { get; set; }
	public byte maxPlayers { get; set; }
	public Hashtable customProperties { get; internal set; }
	public int playerCount { get { return players.Count; } }
}

/// <summary>A room on the in-memory server; PhotonNetwork.room is the one the local player is in.</summary>
public class Room : RoomInfo
{
	internal int masterClientId;
	internal int nextId = 1;
	/// <summary>The master's loaded level, which a client that joins loads.</summary>
	internal string level;

	internal Room(string roomName, RoomOptions options)
	{
		if (options == null)
		{
			options = new RoomOptions();
		}
		name = roomName;
		open = true;
		visible = options.isVisible;
		maxPlayers = options.maxPlayers;
		customProperties = options.customRoomProperties != null ? (Hashtable)options.customRoomProperties.Clone() : new Hashtable();
	}

	internal bool full { get { return maxPlayers > 0 && playerCount >= maxPlayers; } }

	internal void add(PhotonPlayer p)
	{
		p.ID = nextId++;
		if (players.Count == 0)
		{
			masterClientId = p.ID;
		}
		players.Add(p);
		p.room = this;
	}
}

public class PhotonView : MonoBehaviour
{
	public bool isMine;
	public int ownerId;
	public object[] instantiationData;

	/// <summary>All: called at once on this client (the only one); MasterClient: only if it is the master; Others: nobody here.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient)
		{
			Host.Send(gameObject, methodName, parameters);
		}
	}
}

/// <summary>
/// Calls answer a frame later, as PUN's do, by a message to every behaviour of the loaded scene.
/// </summary>
public static class PhotonNetwork
{
	public static bool autoJoinLobby = true;
	public static bool automaticallySyncScene;
	public static bool autoCleanUpPlayerObjects = true;
	public static PeerState connectionStateDetailed { get; private set; }
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
	public static Room room { get; private set; }

	static readonly List<Room> rooms = new List<Room>();
	static bool reachable = true;
	// Raised when the connection ends, so that answers to calls made before it are dropped.
	static int session;

	public static bool connected
	{
		get { return connectionStateDetailed != PeerState.PeerCreated && connectionStateDetailed != PeerState.ConnectingToMasterserver && connectionStateDetailed != PeerState.Disconnecting; }
	}
	public static bool isMasterClient { get { return player.isMasterClient; } }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static PhotonPlayer[] playerList { get { return room != null ? room.players.ToArray() : new[] { player }; } }

	public static bool ConnectUsingSettings(string gameVersion)
	{
		return connect("connected");
	}

	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		return connect("connected to " + region);
	}

	public static void Disconnect()
	{
		if (connectionStateDetailed == PeerState.PeerCreated)
		{
			return;
		}
		session++;
		drop();
		// Ends a frame later; a connect before then is refused, as PUN refuses one while disconnecting.
		connectionStateDetailed = PeerState.Disconnecting;
		Host.Log("disconnected");
		post(() =>
		{
			connectionStateDetailed = PeerState.PeerCreated;
			Host.Broadcast("OnDisconnectedFromPhoton");
		});
	}

	/// <summary>Visible rooms, while in the lobby.</summary>
	public static RoomInfo[] GetRoomList()
	{
		if (connectionStateDetailed != PeerState.JoinedLobby)
		{
			return new RoomInfo[0];
		}
		return rooms.Where(x => x.visible).ToArray<RoomInfo>();
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return request(back =>
		{
			if (find(roomName) != null)
			{
				fail(back, "can't create room " + roomName, "OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
			}
			else
			{
				create(roomName, roomOptions);
			}
		});
	}

	public static bool JoinRoom(string roomName)
	{
		return request(back =>
		{
			Room r = find(roomName);
			if (r == null || !r.open || r.full)
			{
				fail(back, "can't join room " + roomName, "OnPhotonJoinRoomFailed", r == null ? 32758 : r.open ? 32765 : 32764, "Game does not exist, is closed or full.");
			}
			else
			{
				join(r);
			}
		});
	}

	public static bool JoinRandomRoom()
	{
		return request(back =>
		{
			Room r = rooms.FirstOrDefault(x => x.visible && x.open && !x.full);
			if (r == null)
			{
				fail(back, "no room to join", "OnPhotonRandomJoinFailed", 32760, "No match found");
			}
			else
			{
				join(r);
			}
		});
	}

	public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		return request(back =>
		{
			Room r = find(roomName);
			if (r == null)
			{
				create(roomName, roomOptions);
			}
			else if (!r.open || r.full)
			{
				fail(back, "can't join room " + roomName, "OnPhotonJoinRoomFailed", r.open ? 32765 : 32764, "Game closed or full.");
			}
			else
			{
				join(r);
			}
		});
	}

	/// <summary>OnLeftRoom, and a frame later, back on the master server, the lobby's callbacks.</summary>
	public static bool LeaveRoom()
	{
		if (connectionStateDetailed != PeerState.Joined)
		{
			return false;
		}
		connectionStateDetailed = PeerState.Leaving;
		post(() =>
		{
			Host.Log("left room " + room.name);
			leave();
			Host.Broadcast("OnLeftRoom");
			post(toMaster);
		});
		return true;
	}

	/// <summary>The master's level becomes the room's, which a client that joins loads.</summary>
	public static void LoadLevel(string levelName)
	{
		if (room != null && player.isMasterClient)
		{
			room.level = levelName;
		}
		SceneManager.LoadScene(levelName);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
	{
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null)
		{
			Debug.Log("PhotonNetwork.Instantiate: no prefab " + prefabName);
			return null;
		}
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
		PhotonView view = go.GetComponent<PhotonView>();
		if (view == null)
		{
			view = go.AddComponent<PhotonView>();
		}
		view.isMine = true;
		view.ownerId = player.ID;
		view.instantiationData = data;
		return go;
	}

	public static void Destroy(GameObject go)
	{
		UnityEngine.Object.Destroy(go);
	}

	// ---- the host's part, for the start and the tests ----

	/// <summary>No rooms, disconnected, the server reachable, a fresh local player.</summary>
	public static void Reset()
	{
		session++;
		rooms.Clear();
		room = null;
		reachable = true;
		connectionStateDetailed = PeerState.PeerCreated;
		player = new PhotonPlayer();
		autoJoinLobby = true;
		automaticallySyncScene = false;
		autoCleanUpPlayerObjects = true;
	}

	/// <summary>
	/// Unreachable: connecting fails (OnFailedToConnectToPhoton), and a connected client loses the
	/// connection next frame (OnConnectionFail, OnDisconnectedFromPhoton).
	/// </summary>
	public static void SetReachable(bool value)
	{
		reachable = value;
		if (!value && connected)
		{
			session++;
			post(() =>
			{
				bool wasInRoom = room != null;
				drop();
				Host.Log("connection lost");
				Host.Broadcast("OnConnectionFail", DisconnectCause.TimeoutDisconnect);
				// Leaving the room on a lost connection gives OnLeftRoom, as PUN's room clean-up does.
				if (wasInRoom)
				{
					Host.Broadcast("OnLeftRoom");
				}
				Host.Broadcast("OnDisconnectedFromPhoton");
			});
		}
	}

	/// <summary>
	/// A visible room made by another client: players get IDs 1 to players and names Player1...,
	/// the first is master; each has "pos" its index and "color" its index % 8; the room has "map".
	/// </summary>
	public static void AddRoom(string name, int players, int size, bool open, int map)
	{
		RoomOptions options = new RoomOptions() { maxPlayers = (byte)size, customRoomProperties = new Hashtable() { { "map", map } } };
		Room r = new Room(name, options);
		r.open = open;
		r.level = open ? "Room" : "Main";
		for (int i = 0; i < players; i++)
		{
			PhotonPlayer p = new PhotonPlayer();
			p.name = "Player" + (i + 1);
			p.customProperties["pos"] = i;
			p.customProperties["color"] = i % 8;
			r.add(p);
		}
		rooms.RemoveAll(x => x.name == name);
		rooms.Add(r);
		Host.Log("room " + name + " added (" + players + "/" + size + ")");
	}

	// ---- the client and server inside ----

	static void post(Action a)
	{
		int s = session;
		Host.Post(() =>
		{
			if (s == session)
			{
				a();
			}
		});
	}

	static bool connect(string line)
	{
		if (connectionStateDetailed != PeerState.PeerCreated)
		{
			return false;
		}
		connectionStateDetailed = PeerState.ConnectingToMasterserver;
		post(() =>
		{
			if (!reachable)
			{
				connectionStateDetailed = PeerState.PeerCreated;
				Host.Log("can't reach the server");
				Host.Broadcast("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				Host.Broadcast("OnDisconnectedFromPhoton");
				return;
			}
			Host.Log(line);
			toMaster();
		});
		return true;
	}

	static void toMaster()
	{
		connectionStateDetailed = PeerState.ConnectedToMaster;
		Host.Broadcast("OnConnectedToMaster");
		if (autoJoinLobby)
		{
			connectionStateDetailed = PeerState.JoinedLobby;
			Host.Broadcast("OnJoinedLobby");
			Host.Broadcast("OnReceivedRoomListUpdate");
		}
	}

	/// <summary>Starts a room operation, answered next frame; back is the state to return to if it fails.</summary>
	static bool request(Action<PeerState> answer)
	{
		if (connectionStateDetailed != PeerState.ConnectedToMaster && connectionStateDetailed != PeerState.JoinedLobby)
		{
			return false;
		}
		PeerState back = connectionStateDetailed;
		connectionStateDetailed = PeerState.Joining;
		post(() => answer(back));
		return true;
	}

	static void fail(PeerState back, string line, string callback, int code, string message)
	{
		connectionStateDetailed = back;
		Host.Log(line);
		Host.Broadcast(callback, (object)new object[] { (short)code, message });
	}

	static void create(string roomName, RoomOptions options)
	{
		if (string.IsNullOrEmpty(roomName))
		{
			roomName = Guid.NewGuid().ToString();
		}
		Room r = new Room(roomName, options);
		rooms.Add(r);
		r.add(player);
		room = r;
		connectionStateDetailed = PeerState.Joined;
		Host.Log("room created " + roomName);
		Host.Broadcast("OnCreatedRoom");
		Host.Broadcast("OnJoinedRoom");
	}

	static void join(Room r)
	{
		r.add(player);
		room = r;
		connectionStateDetailed = PeerState.Joined;
		Host.Log("joined room " + r.name + " (" + r.playerCount + "/" + r.maxPlayers + ")");
		Host.Broadcast("OnJoinedRoom");
		if (automaticallySyncScene && r.level != null)
		{
			SceneManager.LoadScene(r.level);
		}
	}

	static Room find(string roomName)
	{
		return rooms.FirstOrDefault(x => x.name == roomName);
	}

	/// <summary>Takes the local player out of its room; the room goes with its last player.</summary>
	static void leave()
	{
		if (room == null)
		{
			return;
		}
		room.players.Remove(player);
		if (room.players.Count == 0)
		{
			rooms.Remove(room);
		}
		else if (room.masterClientId == player.ID)
		{
			room.masterClientId = room.players.Min(x => x.ID);
		}
		player.room = null;
		player.ID = -1;
		room = null;
	}

	static void drop()
	{
		leave();
		connectionStateDetailed = PeerState.PeerCreated;
	}
}

namespace Photon
{
	/// <summary>PUN's base behaviour; here only so that `using Photon;` compiles.</summary>
	public class PunBehaviour : UnityEngine.MonoBehaviour
	{
	}
}
