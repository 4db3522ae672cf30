/*
 * Plays single-player matches through the GameTest helpers. play and level load a map; key, click
 * and the Host calls drive input and frames; the assertions read Global, PlayerPrefs, UI text and
 * the object pools. The local helpers read the player's position and star count, drop an upgrade
 * on the player, and switch off the player's first child (the shield). Many tests write Global or
 * PlayerPrefs values directly before acting, so each outcome depends only on the numbers the test
 * sets.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Game.Controller;
using Game.SpriteGame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : GameTest
{
	/// <summary>
	/// Gives the world position, which is what most assertions compare against tile centres such as
	/// 1.5.
	/// </summary>
	static Vector3 at(GameObject go) { return go.transform.position; }

	/// <summary>
	/// Reads the saved star total on each access, so a before/after difference measures exactly
	/// what one action paid or cost.
	/// </summary>
	static int stars { get { return PlayerPrefs.GetInt(GameConstants.star); } }

	/// <summary>Drops an upgrade of that state on the player, as a broken brick would.</summary>
	static GameObject pick(int state)
	{
		// The upgrade is placed on the player's own tile, so a single frame is enough for the
		// pickup to happen.
		GameObject go = put(pools.UpgradePooler, at(player).x, at(player).y);
		go.GetComponent<Animator>().SetInteger("State", state);
		// Without this frame the Animator state and the contact would not be processed before the
		// caller asserts.
		Host.Frame();
		return go;
	}

	/// <summary>
	/// Child 0 is the object whose active flag the shield assertions check, so deactivating it lets
	/// the player die on contact or in a blast.
	/// </summary>
	static void unshield()
	{
		player.transform.GetChild(0).gameObject.SetActive(false);
	}

	[Fact]
	public void everyLevelLoadsWithItsExitEnemiesAndSpawn()
	{
		// Covers every map file from 1 to 48; each one is loaded from the build output's Resources
		// folder and compared against what the game built.
		for (int map = 1; map <= 48; map++)
		{
			XElement total = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Map", "Map" + map + ".xml")).Root.Element("Total");
			play(map);
			// State 7 must be registered, and exactly one brick may carry it, so each map hides a
			// single exit.
			Assert.Contains(7, Global.UpgradeState);
			Assert.Single(GameObject.Find("Bricks").GetComponentsInChildren<Brick>(), x => x.UpgradeState == 7);
			// Both halves use the same count padded to two digits; for example, 5 enemies must
			// read "05/05".
			Assert.Equal(Global.totalEnemy.ToString("00") + "/" + Global.totalEnemy.ToString("00"), text("txtEnemy"));
			Assert.Equal(pools.EnemyPooler.PooledObjects.Count, Global.totalEnemy);
			Assert.Equal(new Vector3(float.Parse(total.Attribute("PlayerX").Value), float.Parse(total.Attribute("PlayerY").Value), 0), at(player));
			// The clock has already ticked once when the text is read. For example, a totalTime of
			// 180 gives left 179, which must show "02:59".
			int left = (int)Global.totalTime - 1;
			Assert.Equal((left / 60).ToString("00") + ":" + (left % 60).ToString("00"), text("txtTime"));
		}
		CultureInfo culture = CultureInfo.CurrentCulture;
		// A culture with a comma decimal separator checks that the game reads map coordinates
		// independently of the current culture. The expected position is written as a literal
		// because the test's own float.Parse would be affected by this culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			play(1);
			Assert.Equal(new Vector3(1.5f, -2.5f, 0), at(player));
		}
		finally
		{
			// Restored in finally so that a failed assert cannot leave later tests parsing under
			// the German culture.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void keysAndPadMoveTreesAndBricksBlockCameraFollows()
	{
		level("7", "TTTTTTTTTTTTTTTTTTTTTTTT", "TP...................#.T", "TTTTTTTTTTTTTTTTTTTTTTTT");
		// Eight seconds is longer than the corridor needs, so the upper bound shows the obstacle
		// stopping the player. The camera trails behind the player rather than centring on it.
		key(KeyCode.RightArrow, 8);
		Assert.InRange(at(player).x, 20, 20.56f);
		Assert.InRange(Camera.main.transform.position.x, 15, 15.2f);
		Assert.True(logged("sound walk"));
		Assert.Contains(pools.FootPooler.PooledObjects, x => x.activeSelf);
		// Half a second of up input snaps the player onto the next tile centre, exactly 20.5, 1.5.
		key(KeyCode.UpArrow, .5f);
		Assert.Equal(new Vector3(20.5f, 1.5f, 0), at(player));
		// A press on this screen position shows the on-screen pad, which is the camera's first
		// child.
		Host.Mouse(true, new Vector3(100, 225, 0));
		Host.Frame();
		Assert.True(Camera.main.transform.GetChild(0).gameObject.activeSelf);
		// Holding the press to the left for a second moves the player back about two tiles.
		// Releasing it hides the pad again.
		Host.Mouse(true, new Vector3(20, 225, 0));
		Host.Run(1);
		Host.Mouse(false, new Vector3(20, 225, 0));
		Host.Frame();
		Assert.InRange(at(player).x, 17.5f, 18.5f);
		Assert.False(Camera.main.transform.GetChild(0).gameObject.activeSelf);
	}

	[Fact]
	public void slidesRoundTheCornerOfAWall()
	{
		level("7", "TTTTT", "T...T", "T.X.T", "T.P.T", "TTTTT");
		// A short right tap leaves the player beside the wall's corner. Pressing up then carries
		// it past the corner onto the open lane at x 3.5.
		key(KeyCode.RightArrow, .12f);
		key(KeyCode.UpArrow, 1);
		Assert.Equal(3.5f, at(player).x);
		Assert.True(at(player).y > .5f);
	}

	[Fact]
	public void aPlayerALittleOffALaneSlidesRoundAWallsCornerIntoIt()
	{
		level("7", "TTTTT", "T...T", "T.X.T", "TP..T", "TTTTT");
		// Here the player starts in the lane next to the wall. The sideways nudge must not pull it
		// out, so it ends up moving up at x 1.5.
		key(KeyCode.RightArrow, .12f);
		key(KeyCode.UpArrow, 1);
		Assert.Equal(1.5f, at(player).x);
		Assert.True(at(player).y > 1);
	}

	[Fact]
	public void powerUpsRaiseLimitRangeSpeedTimeAndGiveShieldAndGhost()
	{
		level("7", "TTTTTTT", "TP.#..T", "TTTTTTT");
		pick(1);
		pick(2);
		// Each pick raises its value by one from the starting limit and range.
		Assert.Equal(3, Global.bombLimit);
		Assert.Equal(2, Global.rangeFlame);
		// The speed is set first so that the result of two speed picks, ending at 7.5, is
		// independent of the default.
		Global.playerSpeed = 6.5f;
		pick(3);
		pick(3);
		Assert.Equal(7.5f, Global.playerSpeed);
		float time = Global.time;
		pick(6);
		// Picking up state 6 adds exactly 30 to the remaining time.
		Assert.Equal(time + 30, Global.time);
		Assert.True(logged("sound score"));
		// Every consumed upgrade must leave its pool inactive.
		Assert.DoesNotContain(pools.UpgradePooler.PooledObjects, x => x != null && x.activeSelf);

		GameObject shield = player.transform.GetChild(0).gameObject;
		// The shield that is active at spawn has run out after 10.1 seconds; a picked-up shield
		// then lasts about 30 seconds, so it is still on at 29 and off by 30.1.
		Host.Run(10.1f);
		Assert.False(shield.activeSelf);
		pick(5);
		Assert.True(shield.activeSelf);
		Host.Run(29);
		Assert.True(shield.activeSelf);
		Host.Run(1.1f);
		Assert.False(shield.activeSelf);

		// While the ghost effect is active the collider is a trigger and the sprite is half
		// transparent, so the player can cross the brick to reach x beyond 4. After 30 seconds
		// both are restored.
		pick(4);
		Assert.True(player.GetComponent<CircleCollider2D>().isTrigger);
		Assert.Equal(.5f, player.GetComponent<SpriteRenderer>().color.a);
		Global.playerSpeed = 2.5f;
		key(KeyCode.RightArrow, 1.4f);
		Assert.True(at(player).x > 4);
		Host.Run(30);
		key(KeyCode.LeftArrow, 1.2f);
		Assert.False(player.GetComponent<CircleCollider2D>().isTrigger);
		Assert.Equal(Color.white, player.GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void exitWinsOnlyWithNoEnemyLeft()
	{
		level("7", "TTTTTTT", "TP...1T", "TTTTTTT");
		GameObject exit = pick(7);
		// While an enemy is alive, touching the exit neither wins nor consumes it.
		Assert.Equal(0, Global.statePlayer);
		Assert.True(exit.activeSelf);
		// Clearing the count directly lets the second touch of the same exit win.
		Global.curEnemy = 0;
		pick(7);
		Assert.Equal("WIN", text("txtStatus"));
	}

	[Fact]
	public void enemiesMoveTheirOwnWayAndLaterKindsDropBlackBombs()
	{
		level("7", "TTTTTTTTT", "T4..#...T", "TTTTTTTTT", "T2..#...T", "TTTTTTTTT", "T6......T", "TTTTTTTTT", "TPTTTTTTT");
		// Within 3.2 seconds one enemy has laid a bomb. Its blast is black, and it does not use
		// the player's bombCurrent.
		Host.Run(3.2f);
		Assert.Equal(1, GameObject.Find("Bombs").transform.childCount);
		Host.Run(2);
		Assert.Contains(pools.ExplosionPooler.PooledObjects, x => x.activeSelf && x.GetComponent<SpriteRenderer>().color == Color.black);
		Assert.Equal(0, Global.bombCurrent);
		Enemy[] enemies = pools.EnemyPooler.PooledObjects.Select(x => x.GetComponent<Enemy>()).ToArray();
		// The first enemy has moved past the brick column while the second has stayed at or left
		// of it, so the two enemies take different routes.
		Assert.True(at(enemies[0].gameObject).x > 4.5f);
		Assert.True(at(enemies[1].gameObject).x < 4.05f);
		Assert.Equal(3, enemies.Count(x => x.gameObject.activeSelf));

		// At a junction open only upward, kinds 2 and 4 turn up, never toward the trees below.
		level("7", "TTTTTTT", "TTT.TTT", "T2....T", "TTTTTTT", "TTT.TTT", "T4....T", "TTTTTTT", "TPTTTTT");
		enemies = pools.EnemyPooler.PooledObjects.Select(x => x.GetComponent<Enemy>()).ToArray();
		float[] lanes = { .5f, -2.5f };
		bool[] up = new bool[2];
		// The loop runs at most 3600 frames and stops early once both enemies have climbed.
		for (int frame = 0; frame < 3600 && !up.All(x => x); frame++)
		{
			Host.Frame();
			for (int i = 0; i < 2; i++)
			{
				float y = at(enemies[i].gameObject).y - lanes[i];
				// Until an enemy has climbed it may never dip below its lane; 0.01 allows for
				// float noise.
				Assert.True(up[i] || y > -.01f);
				// Half a tile above the lane counts as having turned up.
				up[i] |= y > .5f;
			}
		}
		Assert.True(up.All(x => x));
	}

	[Fact]
	public void anEnemyTouchKillsTheUnshieldedPlayer()
	{
		level("7", "TTTTT", "TP1.T", "TTTTT");
		unshield();
		Host.Run(4);
		// The dead player is removed from Players, and the status switches to LOSE.
		Assert.Equal(0, GameObject.Find("Players").transform.childCount);
		Assert.Equal("LOSE", text("txtStatus"));
		Assert.True(logged("sound death"));
		// The clock then runs out after death. This step makes no assertion, so it only has to
		// finish without throwing.
		Global.time = 1;
		Host.Run(2);
	}

	[Fact]
	public void exitAfterTheLastBrickWinsStarsAndUnlocksTheNextLevel()
	{
		level("7", "TTTTTT", "TP#..T", "TTTTTT");
		// The bomb takes about two seconds to explode. It breaks the adjacent brick, which leaves
		// the exit upgrade on that brick's tile.
		key(KeyCode.Space, .05f);
		Host.Run(2.2f);
		Assert.Equal(new Vector3(2.5f, 1.5f, 0), at(GameObject.Find("Upgrades").transform.GetChild(0).gameObject));
		// With no enemies, stepping onto the exit wins, giving three white stars and 40 stars for
		// a first clear with most of the time left.
		key(KeyCode.RightArrow, .5f);
		Assert.Equal("WIN", text("txtStatus"));
		Assert.All(new[] { game.Star1, game.Star2, game.Star3 }, x => Assert.True(x.isActiveAndEnabled && x.color == Color.white));
		Assert.Equal("+40", text("txtPlusStar"));
		Assert.Equal("40", text("txtStar"));
		Assert.Equal(40, stars);
		Assert.Equal(100, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Equal(3, PlayerPrefs.GetInt("Map99"));
		Assert.True(logged("interstitial shown"));
		Assert.True(logged("sound victory"));
		// Letting the clock expire after a win must not change the result.
		Global.time = 1;
		Host.Run(2);
		Assert.Equal("WIN", text("txtStatus"));
		// The unlock is lowered so that btnNext loads map 2.
		PlayerPrefs.SetInt("MaxLevel", 2);
		click("btnNext");
		Host.Run(.6f);
		Assert.Equal(2, Global.map);
		Assert.False(game.pnResult.activeSelf);
	}

	[Fact]
	public void starRewardFollowsTimeLeftFirstClearAndTheLastLevel()
	{
		level("7", "TTTT", "TP.T", "TTTT");
		// Each call forces a win with the given fraction of time left and returns how many stars
		// that win paid.
		Func<float, int> win = per =>
		{
			int before = stars;
			Global.statePlayer = 2;
			Global.time = per * Global.totalTime;
			game.setResult(false);
			return stars - before;
		};
		// The first clear at 0.8 pays 40 and a repeat at 0.8 pays 20. A fraction of 0.5 pays 10
		// and 0.2 pays 1. The saved rating stays at the best, 3.
		Assert.Equal(40, win(.8f));
		Assert.Equal(100, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Equal(20, win(.8f));
		Assert.Equal(10, win(.5f));
		Assert.Equal(1, win(.2f));
		Assert.Equal(3, PlayerPrefs.GetInt("Map99"));
		// On map 48 a win still pays, but MaxLevel is not raised; a clear at 0.5 rates 2.
		Global.map = 48;
		Assert.Equal(10, win(.5f));
		Assert.Equal(100, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Equal(2, PlayerPrefs.GetInt("Map48"));
	}

	[Fact]
	public void killedShowsLoseAndSaveMeRevivesWithMoreTime()
	{
		level("7", "TTTTT", "TP..T", "TTTTT");
		PlayerPrefs.SetInt(GameConstants.star, 250);
		unshield();
		key(KeyCode.Space, .05f);
		// The player's own bomb kills the unshielded player. The result panel then offers Save Me
		// instead of stars.
		Host.Run(2.1f);
		Assert.Equal(1, Global.statePlayer);
		Assert.Equal("LOSE", text("txtStatus"));
		Assert.Equal("Save Me!\n(-200 stars)", text("txtPlusStar"));
		Assert.False(game.pnResult.transform.GetChild(0).gameObject.activeSelf);
		Assert.False(game.Star1.isActiveAndEnabled);
		Assert.True(logged("sound game_over"));
		float time = Global.time;
		click("btnSaveMe");
		Assert.Equal(new Vector3(1.5f, 1.5f, 0), at(player));
		Assert.Equal(0, Global.statePlayer);
		// The time is compared to one decimal place because frames pass during the click. 250
		// stars minus 200 leaves 50.
		Assert.Equal(time + 120, Global.time, 1);
		Assert.Equal(50, stars);
		Assert.False(game.pnResult.activeSelf);
	}

	[Fact]
	public void saveMeNeedsADeadPlayerAndTwoHundredStarsAndRestartsTheClock()
	{
		level("7", "TTTT", "TP.T", "TTTT");
		PlayerPrefs.SetInt(GameConstants.star, 300);
		// While the player is alive, Save Me does nothing and charges nothing.
		game.clickSaveMe();
		Assert.Equal(300, stars);
		Global.time = 1;
		Host.Run(2);
		Assert.Equal(0, GameObject.Find("Players").transform.childCount);
		Assert.Equal("LOSE", text("txtStatus"));
		PlayerPrefs.SetInt(GameConstants.star, 199);
		// 199 stars is one short, so the click plays the error sound and the player stays dead.
		click("btnSaveMe");
		Assert.True(logged("sound error"));
		Assert.Equal(1, Global.statePlayer);
		PlayerPrefs.SetInt(GameConstants.star, 200);
		click("btnSaveMe");
		Host.Run(1);
		// One second after reviving, the clock shows "02:08", so the revival gave the clock fresh
		// time.
		Assert.Equal("02:08", text("txtTime"));
		Assert.Equal(1, GameObject.Find("Players").transform.childCount);
	}

	[Fact]
	public void starsBuyPowerUpsAndTooFewBuyNothing()
	{
		play(1);
		PlayerPrefs.SetInt(GameConstants.star, 100);
		click("btnPause");
		// A bomb costs 50 and a flame costs 40, so starting from 100 the total drops to 50 and
		// then 10.
		click("btnBuyBomb");
		Assert.Equal(3, Global.bombLimit);
		Assert.Equal(50, stars);
		click("btnBuyFlame");
		Assert.Equal(2, Global.rangeFlame);
		Assert.Equal("10", text("txtStar"));
		// With 10 stars left all three buys fail, and no value changes.
		click("btnBuyBomb");
		click("btnBuyFlame");
		click("btnBuyClock");
		Assert.Equal(3, Global.bombLimit);
		Assert.Equal(2, Global.rangeFlame);
		Assert.Equal(2.5f, Global.playerSpeed);
		Assert.Equal(10, stars);
		Assert.True(logged("sound error"));
		// At speed 7, buying a clock leaves the speed unchanged and logs nothing, not even the
		// error sound.
		Global.playerSpeed = 7;
		Host.log.Clear();
		click("btnBuyClock");
		Assert.Equal(7, Global.playerSpeed);
		Assert.Empty(Host.log);
	}

	/// <summary>
	/// Drives the online flow against PhotonNetwork: the lobby room list, region change, creating
	/// and joining rooms, matches, and the dialogs for refused joins, failed creation and lost
	/// connection. online and match bring the scenes to a known point. other and othersTouching add
	/// players as if from other clients, placed in the live Players parent. dialog checks that the
	/// panel is visible and that its text begins with the expected message.
	/// </summary>
	[Fact]
	public void pauseResumesOnEscapeAndQuitsToTheMap()
	{
		play(1);
		click("btnPause");
		Assert.True(game.pnPause.activeSelf);
		// While paused, the pause button's sprite switches to the play icon. Escape resumes and
		// switches it back.
		Assert.Equal("ic_play", find("btnPause").GetComponent<Image>().sprite.name);
		key(KeyCode.Escape, .1f);
		Assert.False(game.pnPause.activeSelf);
		Assert.Equal("ic_pause", find("btnPause").GetComponent<Image>().sprite.name);
		click("btnPause");
		click("btnPauseQuit");
		Host.Run(.6f);
		Assert.Equal("Menu", Host.SceneName);
	}
}
