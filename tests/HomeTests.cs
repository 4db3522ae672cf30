/*
 * Tests the Home screen and the ad and interop helpers: each loads a scene, clicks buttons through
 * the host and checks the button sprites, the saved prefs, the scene that follows and the lines
 * the stubs log for sounds, music, links, ads and the leaderboard.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HomeTests : GameTest
{
	static string sprite(string name) { return find(name).GetComponent<Image>().sprite.name; }

	[Fact]
	public void soundToggleSavesAndSilencesEffects()
	{
		load("Home");
		Assert.Equal("sound_on", sprite("btnSound"));
		click("btnSound");
		Assert.Equal(1, PlayerPrefs.GetInt("MusicSound"));
		Assert.Equal("sound_off", sprite("btnSound"));
		Host.log.Clear();
		// With sound off, this click plays no click sound; it turns the sound back on.
		click("btnSound");
		Assert.DoesNotContain("sound click", Host.log);
		Assert.Equal("sound_on", sprite("btnSound"));
		click("btnSound");
		// The third click turned sound off again, so the reloaded screen reads off from the saved
		// prefs.
		load("Home");
		Assert.Equal("sound_off", sprite("btnSound"));
	}

	[Fact]
	public void musicPlaysInTheMatchOnlyWhileOn()
	{
		load("Home");
		click("btnMusic");
		// A saved 1 means music off, so the match then logs no music.
		Assert.Equal(1, PlayerPrefs.GetInt("MusicMusic"));
		Assert.Equal("music_off", sprite("btnMusic"));
		play(1);
		Assert.False(logged("music music"));
		load("Home");
		click("btnMusic");
		play(1);
		Assert.True(logged("music music"));
	}

	[Fact]
	public void playStartsTheHighestUnlockedLevel()
	{
		load("Home");
		click("btnPlay");
		Host.Run(.6f);
		Assert.Equal("Main", Host.SceneName);
		Assert.Equal(1, Global.map);
		Assert.True(Global.mIsOffLine);
		PlayerPrefs.SetInt("MaxLevel", 14);
		load("Home");
		click("btnPlay");
		Host.Run(.6f);
		Assert.Equal(14, Global.map);
		Assert.Equal(1, Global.mMapState);
	}

	[Fact]
	public void mapAndOnlineOpenTheirScreens()
	{
		load("Home");
		click("btnMap");
		Host.Run(.6f);
		Assert.Equal("Menu", Host.SceneName);
		load("Home");
		click("btnOnline");
		Host.Run(.6f);
		Assert.Equal("RoomList", Host.SceneName);
		Assert.False(Global.mIsOffLine);
	}

	[Fact]
	public void rateAndWebLinksOpenTheirAddresses()
	{
		load("Home");
		click("btnRate");
		click("btnWeb1");
		click("btnWeb2");
		click("btnWeb3");
		Assert.True(logged("open market://details?id=com.valriro.bomberman"));
		Assert.True(logged("open https://social.example/profile"));
		Assert.True(logged("open https://video.example/channel"));
		Assert.True(logged("open https://store.example/developer"));
	}

	[Fact]
	public void rankSignsInReportsWinsLessLossesAndShowsTheBoard()
	{
		PlayerPrefs.SetInt(Global.KEY_PLAYER_WIN, 3);
		PlayerPrefs.SetInt(Global.KEY_PLAYER_LOSE, 5);
		load("Home");
		click("btnRank");
		Assert.True(logged("signed in"));
		// The score is wins less losses: 3 - 5 = -2.
		Assert.True(logged("score -2 reported to com.valriro.bomberman.star"));
		Assert.True(logged("leaderboard com.valriro.bomberman.star: -2"));
	}

	[Fact]
	public void backKeyQuits()
	{
		load("Home");
		key(KeyCode.Escape, .1f);
		// Escape on Home reaches Application.Quit, which in the stub sets Host.quit.
		Assert.True(Host.quit);
	}

	[Fact]
	public void bannerOnHomeHiddenInTheMatchShownOnPause()
	{
		load("Home");
		// Loading Home logs exactly these two lines, in this order, and nothing else.
		Assert.Equal(new[] { "banner loaded", "banner shown" }, Host.log);
		play(1);
		Assert.True(logged("banner hidden"));
		Host.log.Clear();
		click("btnPause");
		Assert.True(logged("banner shown"));
	}

	[Fact]
	public void interstitialOnEveryThirdCallCountedInPrefs()
	{
		for (int i = 1; i <= 6; i++)
		{
			Ads.showFullScreen(3);
			// The counter in prefs runs 1, 2, 0, 1, 2, 0, and the interstitial shows on calls 3
			// and 6.
			Assert.Equal(i % 3, PlayerPrefs.GetInt("Ads"));
			Assert.Equal(i / 3, Host.log.FindAll(x => x == "interstitial shown").Count);
		}
	}

	[Fact]
	public void interopRaisesEachEventToItsSubscriber()
	{
		// Raising these with no subscribers must not throw, and it adds nothing to got.
		Interop.EnableFullScreen();
		Interop.EnableAdDuplex();
		Interop.DisableAdDuplex();
		string got = "";
		EventHandler full = (s, e) => got += "full ", on = (s, e) => got += "on ", off = (s, e) => got += "off ";
		Interop.showFullScreen += full;
		Interop.AdDuplexEnabled += on;
		Interop.AdDuplexDisabled += off;
		Interop.EnableFullScreen();
		Interop.EnableAdDuplex();
		Interop.DisableAdDuplex();
		// After removal the handlers get no more calls, so got holds one word per event raised
		// while subscribed.
		Interop.showFullScreen -= full;
		Interop.AdDuplexEnabled -= on;
		Interop.AdDuplexDisabled -= off;
		Assert.Equal("full on off ", got);
	}
}
