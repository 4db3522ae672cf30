using System;
using System.IO;
using System.Linq;
using System.Text;
using Game.Controller;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh on the example's scene builders, with empty prefs.</summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Host.Reset();
		PhotonNetwork.Reset();
		Scenes.Register();
		UnityEngine.Random.InitState(7);
		Global.map = 0;
		Global.mIsOffLine = true;
		Global.statePlayer = 0;
		Ads.bannerView = null;
		GooglePlayGames.PlayGamesPlatform.Reset();
	}

	public void Dispose()
	{
		Assert.Empty(Host.errors);
	}

	protected static void load(string scene)
	{
		Host.Load(scene);
		Host.Frame();
	}

	/// <summary>The Main scene of a level, offline.</summary>
	protected static void play(int map)
	{
		Global.map = map;
		load("Main");
	}

	/// <summary>
	/// Plays a level drawn row by row from y = 2.5 down, x = 0.5 rightwards: T tree, X wall, # brick,
	/// 1-6 an enemy of that kind, P the spawn (then the free cells as online spawns), . empty.
	/// </summary>
	protected static void level(string upgrades, params string[] rows)
	{
		StringBuilder[] parts = { new StringBuilder(), new StringBuilder(), new StringBuilder(), new StringBuilder(), new StringBuilder() };
		string spawn = "";
		for (int r = 0; r < rows.Length; r++)
		{
			for (int c = 0; c < rows[r].Length; c++)
			{
				char ch = rows[r][c];
				string at = "X=\"" + (c + .5f) + "\" Y=\"" + (2.5f - r) + "\"";
				int k = "TX#".IndexOf(ch);
				if (k >= 0)
				{
					parts[k].Append("<" + new[] { "Tree", "Wall", "Brick" }[k] + " " + at + "/>");
				}
				else if (char.IsDigit(ch))
				{
					parts[3].Append("<Enemy " + at + " State=\"" + ch + "\"/>");
				}
				else
				{
					parts[4].Append("<Player " + at + "/>");
					if (ch == 'P')
					{
						spawn = at.Replace("X=", "PlayerX=").Replace("Y=", "PlayerY=");
					}
				}
			}
		}
		string xml = "<Elements><Trees>" + parts[0] + "</Trees><Walls>" + parts[1] + "</Walls><Bricks>" + parts[2]
			+ "</Bricks><Enemys>" + parts[3] + "</Enemys><Players>" + parts[4] + "</Players><Total totalTime=\"100\" TopBGX=\""
			+ (rows[0].Length - .5f) + "\" TopBGY=\"2.5\" BottomBGX=\"0.5\" BottomBGY=\"" + (3.5f - rows.Length)
			+ "\" UpgradeState=\"" + upgrades + "\" " + spawn + "/></Elements>";
		File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Map", "Map99.xml"), xml);
		play(99);
	}

	protected static void click(string name)
	{
		Program.Click(name);
		Host.Frame();
	}

	protected static void key(KeyCode key, float seconds)
	{
		Host.Keys(key);
		Host.Run(seconds);
		Host.Keys();
		Host.Frame();
	}

	protected static GameObject find(string name)
	{
		return Host.objects.FirstOrDefault(x => x.name == name);
	}

	protected static string text(string name)
	{
		return find(name).GetComponent<Text>().text;
	}

	protected static MenuInGame game { get { return find("Script").GetComponent<MenuInGame>(); } }

	protected static GameObject player { get { return GameObject.Find("Players").transform.GetChild(0).gameObject; } }

	protected static bool logged(string line)
	{
		return Host.log.Contains(line);
	}

	/// <summary>Makes a pooled object of the Main scene at a cell, as ImportMap does.</summary>
	protected static GameObject put(ObjectPooler pool, float x, float y)
	{
		GameObject go = pool.GetPooledObject();
		go.SetActive(true);
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	protected static ObjectPoolerManager pools { get { return ObjectPoolerManager.Instance; } }
}
