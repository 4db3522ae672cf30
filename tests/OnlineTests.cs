using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The online lobby, room and match, and their error paths, on the Photon stand-in.</summary>
public class OnlineTests : GameTest
{
	/// <summary>Home, Online: the room list once the lobby answers.</summary>
	static void online()
	{
		load("Home");
		click("btnOnline");
		Host.Run(.5f);
		Assert.Equal("RoomList", Host.SceneName);
		Host.Frame();
	}

	/// <summary>From the list, a room of one's own in colour 4, started: the Main scene.</summary>
	static void match()
	{
		online();
		click("btnCreate");
		Host.Frame();
		click("btnColor4");
		click("btnStart");
		Host.Frame();
		Assert.Equal("Main", Host.SceneName);
	}

	/// <summary>Another client's player in the match, in that animator state.</summary>
	static GameObject other(float x, float y, int state)
	{
		// The MainPlayer prefab is instantiated locally and parented under Players so the match
		// treats it as a participant.
		GameObject go = Object.Instantiate(Resources.Load<GameObject>("MainPlayer"), new Vector3(x, y, 0), Quaternion.identity) as GameObject;
		go.transform.parent = GameObject.Find("Players").transform;
		go.GetComponent<Animator>().SetInteger("State", state);
		return go;
	}

	/// <summary>Two other clients' players on the top row, the second in that state, as it walks into the first.</summary>
	static GameObject[] othersTouching(int state)
	{
		GameObject[] pair = { other(1.5f, 1.5f, 0), other(2.5f, 1.5f, state) };
		// One frame passes before the second player is moved, so the overlap appears as movement
		// into the first.
		Host.Frame();
		pair[1].transform.position = new Vector3(2.3f, 1.5f, 0);
		return pair;
	}

	static bool dialog(string message)
	{
		// Only a prefix is compared, so longer messages still match.
		return find("pnDialog").activeSelf && text("txtDialog").StartsWith(message);
	}

	[Fact]
	public void lobbyListsOthersRoomsRefreshesAndChangesRegion()
	{
		PhotonNetwork.AddRoom("Alice", 2, 4, false, 3);
		online();
		// The region reads "..." until one has been picked.
		Assert.Equal("...", text("txtRegion"));
		Assert.False(find("pnLoading").activeSelf);
		Assert.Equal("Alice - 2/4 - playing - map 3", text("txtRoom1"));
		Assert.False(find("room2").activeSelf);
		PhotonNetwork.AddRoom("Bob", 1, 8, true, 5);
		click("btnRefresh");
		Assert.Equal("Bob - 1/8 - open - map 5", text("txtRoom2"));
		click("btnUS");
		Host.Frame();
		Assert.True(logged("connected to us"));
		Assert.Equal("us", text("txtRegion"));
		// After switching region, both rooms are still listed.
		Assert.Equal(2, new[] { "room1", "room2" }.Count(x => find(x).activeSelf));
	}

	[Fact]
	public void createdRoomOpensTheRoomWithSlotAndColour()
	{
		PlayerPrefs.SetInt(Global.KEY_PLAYER_COLOR, 3);
		online();
		click("btnCreate");
		Assert.Equal("Room", Host.SceneName);
		Host.Frame();
		Assert.Equal(PlayerPrefs.GetString(Global.KEY_PLAYER_NAME), PhotonNetwork.room.name);
		Assert.Equal(0, PhotonNetwork.player.customProperties["pos"]);
		Assert.Equal(3, PhotonNetwork.player.customProperties["color"]);
		Assert.Equal(Global.mPlayerColors[3], find("imgColor").GetComponent<Image>().color);
		Assert.Equal("1. " + PhotonNetwork.playerName + " (master)", text("txtPlayers"));
	}

	[Fact]
	public void waitingRoomGivesAFreeSlotPicksAColourAndLeaves()
	{
		PhotonNetwork.AddRoom("Alice", 2, 4, true, 3);
		online();
		click("room1");
		Host.Frame();
		Assert.Equal("Room", Host.SceneName);
		// The room already has slots 0 and 1 filled, so the joining player gets slot 2 and the
		// room's map, 3.
		Assert.Equal(2, PhotonNetwork.player.customProperties["pos"]);
		Assert.Equal(3, Global.map);
		Assert.Equal("1. Player1 (master)\n2. Player2\n3. " + PhotonNetwork.playerName, text("txtPlayers"));
		click("btnColor5");
		Assert.Equal(5, PhotonNetwork.player.customProperties["color"]);
		Assert.Equal(5, PlayerPrefs.GetInt(Global.KEY_PLAYER_COLOR));
		// Only log lines written after this point are checked, so an earlier error sound cannot
		// satisfy the assert.
		int seen = Host.log.Count;
		click("btnStart");
		// Only a non-master presses Start here, so the start is refused and the room stays open.
		Assert.Contains("sound error", Host.log.Skip(seen));
		Assert.True(PhotonNetwork.room.open);
		click("btnBack");
		Host.Frame();
		Assert.Equal("RoomList", Host.SceneName);
		Assert.Equal("Alice - 2/4 - open - map 3", text("txtRoom1"));
	}

	[Fact]
	public void matchSpawnsAtTheSlotInColourAndTheLastOneWins()
	{
		match();
		Host.Frame();
		Assert.False(PhotonNetwork.room.open);
		Assert.Equal((Vector3)Global.mPlayerPos[0], player.transform.position);
		Assert.Equal(Global.mPlayerColors[4], player.GetComponent<SpriteRenderer>().color);
		// The match starts with a fixed set of four bricks.
		Assert.Equal(4, GameObject.Find("Bricks").transform.childCount);
		// The win dialog must not appear before 4.8 seconds but must be up by 5.
		Host.Run(4.8f);
		Assert.False(find("pnDialog").activeSelf);
		Host.Run(.2f);
		Assert.True(dialog("YOU WIN"));
		click("btnOK");
		Host.Run(.5f);
		Assert.Equal("Room", Host.SceneName);
		Assert.True(PhotonNetwork.room.open);
	}

	[Fact]
	public void touchingADyingPlayerCountsAKill()
	{
		match();
		Host.Frame();
		// A dying player touched by another client does not count a win for this player.
		GameObject dying = othersTouching(10)[1];
		Host.Run(.2f);
		Assert.Equal(0, PlayerPrefs.GetInt(Global.KEY_PLAYER_WIN));
		Assert.True(dying.activeInHierarchy);
		dying = other(2.5f, -2.5f, 10);
		// When this player walks into a dying one, it scores "1/0" and a saved win, and the dying
		// player is removed.
		key(KeyCode.RightArrow, .5f);
		Assert.Equal("1/0", text("txtEnemy"));
		Assert.Equal(1, PlayerPrefs.GetInt(Global.KEY_PLAYER_WIN));
		Assert.False(dying.activeInHierarchy);
	}

	[Fact]
	public void bombsCarryTheirRangeADyingPlayerTurnsBlackAndAllDeadAllLose()
	{
		match();
		Host.Frame();
		Global.rangeFlame = 2;
		player.transform.GetChild(0).gameObject.SetActive(false);
		key(KeyCode.Space, .05f);
		// The bomb's instantiation data carries the flame range at the moment of placement.
		Assert.Equal(2, GameObject.Find("Bombs").transform.GetChild(0).GetComponent<PhotonView>().instantiationData[0]);
		Host.Run(2);
		Assert.Contains(ObjectPoolerManager.Instance.ExplosionPooler.PooledObjects, x => x.activeSelf && x.transform.position == new Vector3(3.5f, -2.5f, 0));
		Assert.Equal(0, Global.bombCurrent);
		// Dying puts the player in state 10, turns it black and records a loss.
		Assert.Equal(10, Global.statePlayer);
		Assert.Equal(Color.black, player.GetComponent<SpriteRenderer>().color);
		Assert.Equal("0/1", text("txtEnemy"));
		Assert.Equal(1, PlayerPrefs.GetInt(Global.KEY_PLAYER_LOSE));
		Assert.Equal("LOSE", text("txtStatus"));
		// Other players touching the dead player do not change its state.
		GameObject[] others = othersTouching(0);
		Host.Run(.5f);
		Assert.Equal(10, Global.statePlayer);
		// Once every other player is gone, ten seconds later the dialog reports that everyone
		// lost.
		Assert.All(others, Object.Destroy);
		Host.Run(10);
		Assert.True(dialog("ALL LOSE"));
	}

	[Fact]
	public void aFullOrClosedRoomCantBeJoined()
	{
		// One room is full and the other is closed; both refuse the join with the same dialog and
		// stay on the list.
		PhotonNetwork.AddRoom("Full", 2, 2, true, 1);
		PhotonNetwork.AddRoom("Closed", 1, 4, false, 1);
		online();
		click("room1");
		Assert.True(dialog("Can't join"));
		click("btnOK");
		Assert.False(find("pnDialog").activeSelf);
		click("room2");
		Assert.True(dialog("Can't join"));
		Assert.Equal("RoomList", Host.SceneName);
	}

	[Fact]
	public void quickJoinWithNoFreeRoomCreatesOneAndATakenNameCantBeMade()
	{
		PlayerPrefs.SetString(Global.KEY_PLAYER_NAME, "Zed");
		// The only room is full, so the quick join creates a room, but the name is already taken.
		PhotonNetwork.AddRoom("Zed", 2, 2, true, 1);
		online();
		click("btnQuick");
		Host.Frame();
		Assert.True(logged("no room to join"));
		Assert.True(dialog("Can't create"));
		Assert.False(find("pnLoading").activeSelf);
	}

	[Fact]
	public void anUnreachableServerShowsDialog1AndOKGoesHome()
	{
		// The connection is made unreachable before opening the list, so the lobby shows the
		// dialog and OK returns Home.
		PhotonNetwork.SetReachable(false);
		online();
		Assert.True(dialog("Can't reach"));
		click("btnOK");
		Host.Run(.5f);
		Assert.Equal("Home", Host.SceneName);
	}

	[Fact]
	public void disconnectedInAMatchLeavesForTheListWhichCantReconnect()
	{
		match();
		// When the connection drops during a match, the game returns to the room list, which then
		// reports that it cannot reconnect.
		PhotonNetwork.SetReachable(false);
		Host.Frame();
		Assert.True(logged("connection lost"));
		Assert.Equal("RoomList", Host.SceneName);
		Host.Frame();
		Assert.True(dialog("Can't reach the server"));
	}
}
