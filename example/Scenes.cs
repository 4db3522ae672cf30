// The host's part that the Unity editor would hold: each scene's objects with the scripts and their
// inspector values, and the prefabs loaded by name. Sprites are blank placeholders; clips carry a name and length.
using System;
using System.Collections.Generic;
using System.Globalization;
using Game.Controller;
using Game.Screen;
using Game.SpriteGame;
using Game.View;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Pins the culture before any scene is built, then records the six scene builders and four
	/// prefab builders under the names used by Host.Load, PhotonNetwork.LoadLevel and
	/// SceneManager.LoadScene. Each builder is passed as a delegate and is not called here.
	/// Program.Main calls this before loading "Home".
	/// </summary>
	public static void Register()
	{
		// Setting both the thread default and the current culture keeps number text such as "0.5"
		// the same on this thread and on threads started later.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Host.AddScene("Home", home);
		Host.AddScene("Menu", menu);
		Host.AddScene("Main", main);
		Host.AddScene("RoomList", roomList);
		Host.AddScene("Room", room);
		Host.AddScene("Store", store);
		Host.AddPrefab("MainPlayer", player);
		Host.AddPrefab("bomb", bomb);
		Host.AddPrefab("Brick", brick);
		Host.AddPrefab("Upgrade", upgrade);
	}

	// ---- helpers ----

	static GameObject obj(string name, Transform parent = null, string tag = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// The tag is set only when one is given, so objects made without a tag keep their default
		// and never match any tag that Program.Map reads.
		if (tag != null)
		{
			go.tag = tag;
		}
		return go;
	}

	static Sprite sprite(string name) { return new Sprite { name = name }; }

	static AudioClip clip(string name, float length) { return new AudioClip { name = name, length = length }; }

	static Text text(string name, Transform parent, string value = "")
	{
		Text t = obj(name, parent).AddComponent<Text>();
		t.text = value;
		return t;
	}

	static Image image(string name, Transform parent, Color color)
	{
		Image i = obj(name, parent).AddComponent<Image>();
		i.color = color;
		return i;
	}

	static GameObject button(string name, Transform parent, Action click)
	{
		// A button is a white Image plus a Button, so Program.Show prints it as "NAME: white" and
		// Program.Click can find it by that name.
		Image i = image(name, parent, Color.white);
		i.gameObject.AddComponent<Button>().onClick.AddListener(click);
		return i.gameObject;
	}

	static GameObject panel(string name, Transform parent = null)
	{
		GameObject go = obj(name, parent);
		// Panels start inactive, so Show and Click skip them and all their children until a script
		// calls SetActive(true).
		go.SetActive(false);
		return go;
	}

	static T box<T>(GameObject go, bool trigger, float size) where T : Collider2D, new()
	{
		T c = go.AddComponent<T>();
		c.isTrigger = trigger;
		// For a box, size is the side length; for a circle, the same number is the radius. Any
		// other collider type gets only isTrigger.
		BoxCollider2D b = c as BoxCollider2D;
		if (b != null)
		{
			b.size = new Vector2(size, size);
		}
		CircleCollider2D circle = c as CircleCollider2D;
		if (circle != null)
		{
			circle.radius = size;
		}
		return c;
	}

	static void body(GameObject go, bool kinematic)
	{
		go.AddComponent<Rigidbody2D>().isKinematic = kinematic;
	}

	static GameObject sprited(string name, string tag = null)
	{
		GameObject go = obj(name, null, tag);
		go.AddComponent<SpriteRenderer>().sprite = sprite(name);
		return go;
	}

	/// <summary>The camera, and the sound every screen plays through: ObjectPoolerManager's AudioPooler and AudioManager.</summary>
	static GameObject common(GameObject holder)
	{
		GameObject cam = obj("Main Camera", null, "MainCamera");
		cam.AddComponent<Camera>().orthographicSize = 5;
		cam.transform.position = new Vector3(0, -.5f, -10);
		// The canvas pool lists start empty but not null, so the manager can read them even though
		// no screen here fills them.
		ObjectPoolerManager pools = holder.AddComponent<ObjectPoolerManager>();
		pools.CanvasPooler = new List<ObjectPooler>();
		pools.CanvasPrefab = new List<GameObject>();
		// The audio template gets just one AudioSource, and it becomes the prefab the pool copies
		// for each sound.
		GameObject audio = Host.Asset(obj("Audio"));
		audio.AddComponent<AudioSource>();
		pools.AudioPrefab = audio;
		AudioManager sound = holder.AddComponent<AudioManager>();
		// Clip lengths are in seconds and are the only playable data a clip carries. For example,
		// "game_over" lasts 2 seconds.
		sound.error = clip("error", .3f);
		sound.touch = clip("touch", .1f);
		sound.click = clip("click", .1f);
		sound.walk = clip("walk", .3f);
		sound.Death = clip("death", 1);
		sound.EnemyDie = clip("enemy_die", .5f);
		sound.Explosion = clip("explosion", .8f);
		sound.GameOver = clip("game_over", 2);
		sound.Score = clip("score", .5f);
		sound.TouchBomb = clip("touch_bomb", .2f);
		sound.Victory = clip("victory", 2);
		return cam;
	}

	/// <summary>A screen's script on "Script" beside the common parts, and its canvas.</summary>
	static T screen<T>(out Transform canvas) where T : MonoBehaviour, new()
	{
		GameObject script = obj("Script");
		// The shared parts go on the same "Script" object before the screen's own script is added.
		// AudioManager and ObjectPoolerManager therefore sit beside it from the start.
		common(script);
		canvas = obj("Canvas").transform;
		return script.AddComponent<T>();
	}

	/// <summary>A dialog as MenuInGame.showDialog reads it: child 0 holds the message, OK and Cancel.</summary>
	static GameObject dialog(Transform canvas)
	{
		GameObject pn = panel("pnDialog", canvas);
		// The Image goes on "dialog" itself rather than on a child. That keeps the child indices
		// at 0 for txtDialog, 1 for btnOK and 2 for btnCancel, which is the order
		// RoomList.showDialog reads with GetChild.
		GameObject box = obj("dialog", pn.transform);
		text("txtDialog", box.transform);
		box.AddComponent<Image>();
		obj("btnOK", box.transform).AddComponent<Button>();
		obj("btnCancel", box.transform).AddComponent<Button>();
		return pn;
	}

	// ---- scenes ----

	static void home()
	{
		Transform canvas;
		Home h = screen<Home>(out canvas);
		h.sSoundOn = sprite("sound_on");
		h.sSoundOff = sprite("sound_off");
		h.sMusicOn = sprite("music_on");
		h.sMusicOff = sprite("music_off");
		h.btnSound = button("btnSound", canvas, h.clickSound);
		h.btnMusic = button("btnMusic", canvas, h.clickMusic);
		h.txtGuild = text("txtGuild", canvas, "Arrows move, Space drops a bomb").gameObject;
		button("btnPlay", canvas, h.clickPlay);
		button("btnMap", canvas, h.clickMap);
		button("btnOnline", canvas, h.clickOnLinePlay);
		button("btnRate", canvas, h.clickRate);
		button("btnRank", canvas, h.clickRank);
		for (int i = 1; i <= 3; i++)
		{
			// The loop value is copied so that each lambda captures its own number. Capturing i
			// directly would give every button the final value 4.
			int web = i;
			button("btnWeb" + i, canvas, () => h.clickWeb(web));
		}
	}

	static void menu()
	{
		Transform canvas;
		Menu m = screen<Menu>(out canvas);
		m.txtStar = text("txtStar", canvas);
		m.sCampagn1 = sprite("campaign1");
		m.sCampagn2 = sprite("campaign2");
		m.sCampagn3 = sprite("campaign3");
		m.sCampagn4 = sprite("campaign4");
		m.pnMap = obj("pnMap", canvas);
		for (int i = 1; i <= 12; i++)
		{
			int level = i;
			// Twelve level buttons each get three gray star images as children. pnMap is made with
			// obj, not panel, so it starts active.
			GameObject b = button("level" + i, m.pnMap.transform, () => m.clickPlay(level));
			for (int s = 1; s <= 3; s++)
			{
				image("level" + i + "star" + s, b.transform, Color.gray);
			}
		}
		button("btnPre", canvas, m.clickPre);
		button("btnNext", canvas, m.clickNext);
		button("btnBack", canvas, m.clickBack);
		button("btnStore", canvas, m.clickStore);
	}

	static void main()
	{
		GameObject script = obj("Script");
		GameObject cam = common(script);
		GameObject pad = sprited("keyPad");
		// The key pad hangs under the camera and the knob hangs under the pad, so both follow the
		// camera.
		pad.transform.parent = cam.transform;
		sprited("knob").transform.parent = pad.transform;

		// common added the pool manager to script, so it is fetched here rather than added a
		// second time.
		ObjectPoolerManager pools = script.GetComponent<ObjectPoolerManager>();
		// The "Flame" tag is what Program.Map prints as '*'. A trigger box of 0.9 keeps the flame
		// just inside its cell.
		GameObject flame = Host.Asset(sprited("Explosion", "Flame"));
		flame.AddComponent<Animator>();
		flame.AddComponent<Explosion>();
		flame.AddComponent<Flame>();
		box<BoxCollider2D>(flame, true, .9f);
		body(flame, true);
		pools.ExplosionPrefab = flame;
		pools.BrickPrefab = Host.Asset(brick());
		GameObject wall = Host.Asset(sprited("Wall", "Wall"));
		Wall w = wall.AddComponent<Wall>();
		w.go2 = sprite("wall2");
		w.go3 = sprite("wall3");
		w.go4 = sprite("wall4");
		box<BoxCollider2D>(wall, false, 1);
		pools.WallPrefab = wall;
		pools.UpgradePrefab = Host.Asset(upgrade());
		// "BG" is not one of the tags Map reads, so background cells print as '.'.
		GameObject bg = Host.Asset(sprited("BG", "BG"));
		bg.AddComponent<Background>();
		box<BoxCollider2D>(bg, true, 1);
		pools.BGPrefab = bg;
		GameObject foot = Host.Asset(sprited("Foot"));
		foot.AddComponent<FootStep>();
		pools.FootPrefab = foot;
		GameObject tree = Host.Asset(sprited("Tree", "Tree"));
		TreeTile tile = tree.AddComponent<TreeTile>();
		tile.go2 = sprite("tree2");
		tile.go3 = sprite("tree3");
		tile.go4 = sprite("tree4");
		box<BoxCollider2D>(tree, true, 1);
		pools.TreePrefab = tree;
		GameObject brickBurst = Host.Asset(sprited("BrickExplosion"));
		brickBurst.AddComponent<Explosion>();
		pools.BrickExplosionPrefab = brickBurst;
		GameObject bombBurst = obj("BombExplosion");
		bombBurst.AddComponent<BombExplosion>();
		// Four fragment children, each with a non-kinematic body, are attached before the burst is
		// passed to Host.Asset.
		for (int i = 0; i < 4; i++)
		{
			GameObject part = sprited("fragment");
			part.transform.parent = bombBurst.transform;
			body(part, false);
		}
		pools.BombExplosionPrefab = Host.Asset(bombBurst);
		GameObject death = Host.Asset(sprited("Death"));
		death.AddComponent<Death>();
		pools.DeathPrefab = death;
		GameObject enemy = Host.Asset(sprited("Enemy", "Enemy"));
		enemy.AddComponent<Animator>();
		enemy.AddComponent<Enemy>();
		box<BoxCollider2D>(enemy, true, .9f);
		body(enemy, true);
		pools.EnemyPrefab = enemy;

		// The match starts on map 1, unless something sets mMap again later.
		script.AddComponent<ImportMap>().mMap = 1;
		script.AddComponent<InitMap>();
		script.AddComponent<NetworkManager>();
		Init init = script.AddComponent<Init>();
		MenuInGame game = script.AddComponent<MenuInGame>();
		init.mPlayers = obj("Players").transform;
		// These three roots are made only by name. Nothing in this method keeps a reference to
		// them.
		obj("Bricks");
		obj("Bombs");
		obj("Upgrades");
		init.bgSound = obj("Music").AddComponent<AudioSource>();
		init.bgSound.clip = clip("music", 60);

		Transform canvas = obj("Canvas").transform;
		init.txtTime = text("txtTime", canvas);
		// The same Text object is shared by Init and MenuInGame, so whichever one writes last sets
		// what is shown.
		init.txtEnemy = game.txtEnemy = text("txtEnemy", canvas);
		init.txtStar = game.txtStar = text("txtStar", canvas);
		game.ic_pause = sprite("ic_pause");
		game.ic_Play = sprite("ic_play");
		game.btnPause = button("btnPause", canvas, game.clickPause);
		button("btnBomb", canvas, game.clickBombAttack);

		game.pnPause = panel("pnPause", canvas);
		button("btnResume", game.pnPause.transform, game.clickPause);
		button("btnPauseQuit", game.pnPause.transform, game.clickQuit);
		button("btnBuyBomb", game.pnPause.transform, game.clickBomb);
		button("btnBuyFlame", game.pnPause.transform, game.clickFlame);
		button("btnBuyClock", game.pnPause.transform, game.clickClock);

		// Children in the order setResult uses: 0 and 1 only online, 5 to 7 the stars of a win.
		game.pnResult = panel("pnResult", canvas);
		Transform result = game.pnResult.transform;
		button("btnHide", result, game.clickHideResult);
		// Counting children: btnHide is 0, txtWatch 1, txtStatus 2, btnSaveMe 3 and pnButtons 4.
		text("txtWatch", result, "Watch the match");
		game.txtStatus = text("txtStatus", result);
		GameObject saveMe = button("btnSaveMe", result, game.clickSaveMe);
		// txtPlusStar sits under btnSaveMe, so it takes no child index of pnResult.
		game.txtPlusStar = text("txtPlusStar", saveMe.transform);
		Transform buttons = obj("pnButtons", result).transform;
		button("btnNext", buttons, game.clickNext);
		button("btnRestart", buttons, game.clickRestart);
		button("btnQuit", buttons, game.clickQuit);
		// The stars start black and inactive, which makes Star1 to Star3 children 5 to 7 of the
		// result panel.
		game.Star1 = image("Star1", result, Color.black);
		game.Star2 = image("Star2", result, Color.black);
		game.Star3 = image("Star3", result, Color.black);
		game.Star1.gameObject.SetActive(false);
		game.Star2.gameObject.SetActive(false);
		game.Star3.gameObject.SetActive(false);
		// The dialog layout is the same one RoomList uses, since both are built by dialog.
		game.pnDialog = dialog(canvas);
	}

	static void roomList()
	{
		Transform canvas;
		RoomListNetwork net = screen<RoomListNetwork>(out canvas);
		RoomList list = net.gameObject.AddComponent<RoomList>();
		list.txtRegion = text("txtRegion", canvas);
		list.pnRooms = obj("pnRooms", canvas);
		for (int i = 0; i < 6; i++)
		{
			// Rows are not made by button(), so they have no Image. Each one still has a Button
			// that Click can find as "room1" to "room6". ButtonData.pos holds the row index, and
			// the Text is child 0, which is what showRooms writes into.
			GameObject row = obj("room" + (i + 1), list.pnRooms.transform);
			ButtonData data = row.AddComponent<ButtonData>();
			data.pos = i;
			row.AddComponent<Button>().onClick.AddListener(() => list.clickRoom(data));
			text("txtRoom" + (i + 1), row.transform);
		}
		// The arguments 0, 1 and 2 pick create, quick join and refresh in RoomList.clickTop.
		button("btnCreate", canvas, () => list.clickTop(0));
		button("btnQuick", canvas, () => list.clickTop(1));
		button("btnRefresh", canvas, () => list.clickTop(2));
		button("btnBack", canvas, list.clickBack);
		button("btnEU", canvas, () => net.changeSever(CloudRegionCode.eu));
		button("btnUS", canvas, () => net.changeSever(CloudRegionCode.us));
		button("btnAsia", canvas, () => net.changeSever(CloudRegionCode.asia));
		list.pnLoading = obj("pnLoading", canvas);
		text("txtLoading", list.pnLoading.transform, "Loading...");
		list.pnDialog = dialog(canvas);
	}

	static void room()
	{
		Transform canvas;
		// The type is written out in full because a global Room type also exists, the one
		// PhotonNetwork.room returns.
		Game.Screen.Room r = screen<Game.Screen.Room>(out canvas);
		r.txtPlayers = text("txtPlayers", canvas);
		r.imgColor = image("imgColor", canvas, Color.white);
		// There is one button per entry of Global.mPlayerColors: btnColor0 picks entry 0, and so
		// on.
		for (int i = 0; i < Global.mPlayerColors.Length; i++)
		{
			int color = i;
			button("btnColor" + i, canvas, () => r.clickColor(color));
		}
		button("btnStart", canvas, r.clickStart);
		button("btnBack", canvas, r.clickBack);
	}

	static void store()
	{
		Transform canvas;
		Store st = screen<Store>(out canvas);
		st.txtStar = text("txtStar", canvas);
		// There is one buy button per SKU: btnBuy0 buys Global.SKU[0].
		for (int i = 0; i < Global.SKU.Length; i++)
		{
			int sku = i;
			button("btnBuy" + i, canvas, () => st.clickBuy(sku));
		}
		button("btnBack", canvas, st.clickBack);
	}

	// ---- prefabs ----

	static GameObject player()
	{
		GameObject go = sprited("MainPlayer", "Player");
		go.AddComponent<Animator>();
		go.AddComponent<PhotonView>();
		// The player has a solid circle of radius 0.45 and a dynamic body. The "Player" tag puts
		// it first in Map's order, so it shows over any other thing in the same cell.
		box<CircleCollider2D>(go, false, .45f);
		body(go, false);
		MainPlayer p = go.AddComponent<MainPlayer>();
		// The defense sprite is made as a child of the player, with a Circle component.
		p.defense = sprited("defense");
		p.defense.AddComponent<Circle>();
		p.defense.transform.parent = go.transform;
		return go;
	}

	static GameObject bomb()
	{
		GameObject go = sprited("bomb", "Bomb");
		go.AddComponent<PhotonView>();
		// The bomb is a solid 1 by 1 box with no body of its own.
		box<BoxCollider2D>(go, false, 1);
		go.AddComponent<Bomb>();
		return go;
	}

	static GameObject brick()
	{
		// The brick is solid, and its three extra sprites are assigned to the Brick script.
		GameObject go = sprited("Brick", "Brick");
		go.AddComponent<PhotonView>();
		box<BoxCollider2D>(go, false, 1);
		Brick b = go.AddComponent<Brick>();
		b.go2 = sprite("brick2");
		b.go3 = sprite("brick3");
		b.go4 = sprite("brick4");
		return go;
	}

	static GameObject upgrade()
	{
		GameObject go = sprited("Upgrade", "Upgrade");
		go.AddComponent<Animator>();
		go.AddComponent<PhotonView>();
		// The upgrade is a 0.9 trigger box rather than a solid one.
		box<BoxCollider2D>(go, true, .9f);
		go.AddComponent<Upgrade>();
		return go;
	}
}
