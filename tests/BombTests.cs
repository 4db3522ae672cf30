/*
 * Tests bombs and flames: each test builds a small level, drives keys, clicks and the clock
 * through the host, then reads bombs under Bombs, active flames in the explosion pool, Global
 * counters and the log. bomb() drops one straight from the prefab, and disable() sets it off at
 * once.
 */
using System.Linq;
using Game.SpriteGame;
using UnityEngine;
using Xunit;

public class BombTests : GameTest
{
	static Vector3 cell(float x, float y) { return new Vector3(x, y, 0); }

	static Vector3[] bombs() { return GameObject.Find("Bombs").GetComponentsInChildren<Bomb>().Select(x => x.transform.position).ToArray(); }

	static Vector3[] flames() { return pools.ExplosionPooler.PooledObjects.Where(x => x.activeSelf).Select(x => x.transform.position).ToArray(); }

	/// <summary>A bomb from the prefab at a cell, lit as MainPlayer or Enemy light theirs.</summary>
	static Bomb bomb(float x, float y, bool isBlack)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load<GameObject>("bomb"));
		go.transform.position = cell(x, y);
		go.GetComponent<Bomb>().autoDisable(isBlack);
		return go.GetComponent<Bomb>();
	}

	[Fact]
	public void bombsSnapToTheGridUpToTheLimitNeverTwiceOnACellAndBlock()
	{
		// P stands at (1.5, 1.5); a short step right still snaps the bomb to that cell, and a
		// second press there adds none.
		level("7", "TTTTTTTT", "TP.....T", "TTTTTTTT");
		key(KeyCode.RightArrow, .1f);
		key(KeyCode.Space, .05f);
		key(KeyCode.Space, .05f);
		Assert.Equal(new[] { cell(1.5f, 1.5f) }, bombs());
		key(KeyCode.RightArrow, .4f);
		click("btnBomb");
		key(KeyCode.RightArrow, .4f);
		// Counting the click, four drops have now been asked for, and only two bombs stand.
		key(KeyCode.Space, .05f);
		Assert.Equal(new[] { cell(1.5f, 1.5f), cell(2.5f, 1.5f) }, bombs());
		Assert.Equal(2, Global.bombCurrent);
		key(KeyCode.LeftArrow, .4f);
		// Walking back left, the player stops short of the bomb at x = 2.5.
		Assert.True(player.transform.position.x > 3.4f);
	}

	[Fact]
	public void crossStopsAtWallsAndTheFirstBrickWhichBreaks()
	{
		// The bomb sits at (2.5, .5) with range 3. The wall above, the tree below at y = -1.5 and
		// the tree to the left at x = .5 stop it after one cell. Rightwards, 3.5 burns, and the
		// brick at 4.5 breaks and shields the one at 5.5.
		level("1,7", "TTTTTTTT", "T.X....T", "T.P.##.T", "T......T", "TTTTTTTT");
		Global.rangeFlame = 3;
		key(KeyCode.Space, .05f);
		Host.Run(2.05f);
		// The flame that reaches a brick breaks it and goes out with it.
		Assert.Equal(new[] { cell(1.5f, .5f), cell(2.5f, -.5f), cell(2.5f, .5f), cell(3.5f, .5f) }, flames().OrderBy(x => x.x).ThenBy(x => x.y));
		Assert.Equal(cell(4.5f, .5f), pools.BrickExplosionPooler.PooledObjects.Single(x => x.activeSelf).transform.position);
		Assert.Equal(new[] { cell(5.5f, .5f) }, GameObject.Find("Bricks").GetComponentsInChildren<Brick>().Select(x => x.transform.position));
		Assert.Equal(cell(4.5f, .5f), GameObject.Find("Upgrades").transform.GetChild(0).position);
		Assert.Equal(0, Global.bombCurrent);
		Assert.True(logged("sound explosion"));
		Assert.Equal(1, GameObject.Find("Players").transform.childCount);
	}

	[Fact]
	public void aFlameSetsOffAnotherBomb()
	{
		level("7", "TTTTTTT", "T.....T", "TP....T", "TTTTTTT");
		bomb(2.5f, 1.5f, false);
		Host.Run(1);
		bomb(3.5f, 1.5f, false);
		// After 2.1 s and 1.1 s both bombs are gone, so the first one's flame set off the second,
		// whose flame reaches 4.5.
		Host.Run(1.1f);
		Assert.Empty(bombs());
		Assert.Contains(cell(4.5f, 1.5f), flames());
	}

	[Fact]
	public void onlyThePlayersBombsGiveBackTheirCount()
	{
		level("7", "TTTTTTT", "T.....T", "TP....T", "TTTTTTT");
		Global.bombCurrent = 1;
		bomb(4.5f, 1.5f, true);
		// A black bomb leaves the count at 1 and makes the flames black.
		Host.Run(2.1f);
		Assert.Equal(1, Global.bombCurrent);
		Assert.All(pools.ExplosionPooler.PooledObjects, x => Assert.Equal(Color.black, x.GetComponent<SpriteRenderer>().color));
		bomb(4.5f, 1.5f, false);
		Host.Run(2.1f);
		Assert.Equal(0, Global.bombCurrent);
	}

	[Fact]
	public void blackFlamesPassEnemiesThePlayersKillThem()
	{
		level("7", "TTTTTTTT", "T1.....T", "TTTTTT.T", "TP.....T", "TTTTTTTT");
		GameObject enemy = pools.EnemyPooler.PooledObjects[0];
		bomb(1.5f, 1.5f, true).disable();
		Host.Run(.1f);
		Assert.True(enemy.activeSelf);
		Assert.Equal("01/01", text("txtEnemy"));
		bomb(1.5f, 1.5f, false).disable();
		Host.Run(.1f);
		Assert.False(enemy.activeSelf);
		Assert.Equal(0, Global.curEnemy);
		Assert.Equal("00/01", text("txtEnemy"));
		Assert.True(logged("sound enemy_die"));
	}

	[Fact]
	public void anEnemyBetweenTwoFlamesDiesOnce()
	{
		level("7", "TTTTTTTT", "T....1.T", "TTTTTT.T", "TP.....T", "TTTTTTTT");
		Global.rangeFlame = 3;
		// At x = 3 the enemy straddles the flames at 2.5 and 3.5, yet it dies once: one sound, and
		// the count stops at 0.
		pools.EnemyPooler.PooledObjects[0].transform.position = cell(3, 1.5f);
		bomb(1.5f, 1.5f, false).disable();
		Host.Run(.1f);
		Assert.Equal(0, Global.curEnemy);
		Assert.Single(Host.log, "sound enemy_die");
	}

	[Fact]
	public void poolsHandBackAFreeObjectBeforeMakingOne()
	{
		play(1);
		ObjectPooler pool = pools.FootPooler;
		GameObject a = pool.GetPooledObject();
		Assert.False(a.activeSelf);
		a.SetActive(true);
		GameObject b = pool.GetPooledObject();
		Assert.NotSame(a, b);
		b.SetActive(true);
		a.SetActive(false);
		Assert.Same(a, pool.GetPooledObject());
		Object.Destroy(a);
		Host.Frame();
		// Once the destroy takes effect at the frame, the pool no longer hands back a.
		Assert.NotSame(a, pool.GetPooledObject());
		Assert.Equal(3, pool.PooledObjects.Count);
	}
}
