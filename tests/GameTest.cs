using System;
using System.Linq;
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
