/*
 * Drives the level-select screen: it seeds MaxLevel, per-map ratings and stars, then checks tile
 * sprites and colours, page wrap-around, and which tiles start a match or change scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Looks up a level tile by its position on the current page, not by its map number.
	/// </summary>
	static Image level(int i) { return find("level" + i).GetComponent<Image>(); }
	static Image star(int i, int s) { return find("level" + i + "star" + s).GetComponent<Image>(); }

	[Fact]
	public void campaignsWrapAndLevelsShowTheirState()
	{
		PlayerPrefs.SetInt("MaxLevel", 14);
		PlayerPrefs.SetInt("Map13", 2);
		PlayerPrefs.SetInt("Map1", 3);
		PlayerPrefs.SetInt(GameConstants.star, 75);
		load("Menu");
		Assert.Equal("75", text("txtStar"));
		// MaxLevel 14 opens on the page that starts at map 13. Tile 1 therefore shows map 13's two
		// yellow stars; tile 2 is unlocked with no rating, and tile 3 is gray.
		Assert.Equal("campaign2", level(1).sprite.name);
		Assert.Equal(Color.white, level(1).color);
		Assert.Equal(Color.yellow, star(1, 1).color);
		Assert.Equal(Color.yellow, star(1, 2).color);
		Assert.Equal(Color.gray, star(1, 3).color);
		Assert.Equal(Color.white, level(2).color);
		Assert.False(star(2, 1).gameObject.activeSelf);
		Assert.Equal(Color.gray, level(3).color);
		// Pages hold twelve levels. Paging forward past the fourth page wraps to the first, and
		// paging back from the first wraps to the fourth.
		click("btnNext");
		click("btnNext");
		Assert.Equal("campaign4", level(12).sprite.name);
		Assert.Equal(Color.gray, level(1).color);
		click("btnNext");
		Assert.Equal("campaign1", level(1).sprite.name);
		Assert.Equal(Color.yellow, star(1, 3).color);
		click("btnPre");
		Assert.Equal("campaign4", level(1).sprite.name);
		click("btnNext");
		click("btnNext");
		Assert.Equal(Color.gray, star(1, 3).color);
	}

	[Fact]
	public void clearedAndCurrentLevelsPlayLockedOnesDoNothing()
	{
		load("Home");
		load("Menu");
		Assert.Equal(Color.white, level(1).color);
		click("level1");
		Host.Run(.6f);
		Assert.Equal(1, Global.map);
		PlayerPrefs.SetInt("MaxLevel", 14);
		PlayerPrefs.SetInt("Map13", 1);
		load("Menu");
		// A locked tile leaves the scene on Menu.
		click("level3");
		Host.Run(1);
		Assert.Equal("Menu", Host.SceneName);
		click("level1");
		Host.Run(.6f);
		Assert.Equal("Main", Host.SceneName);
		Assert.Equal(13, Global.map);
		load("Menu");
		click("level2");
		Host.Run(.6f);
		Assert.Equal(14, Global.map);
		Assert.Equal(1, Global.mMapState);
	}

	[Fact]
	public void backAndEscapeGoHomeStoreOpensTheStore()
	{
		load("Menu");
		click("btnBack");
		Host.Run(.6f);
		Assert.Equal("Home", Host.SceneName);
		load("Menu");
		key(KeyCode.Escape, .6f);
		Assert.Equal("Home", Host.SceneName);
		load("Menu");
		click("btnStore");
		Host.Run(.6f);
		Assert.Equal("Store", Host.SceneName);
	}
}
