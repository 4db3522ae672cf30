// The start: builds the scenes, loads Home, then runs the frames that each typed command asks for.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static void Main()
	{
		Scenes.Register();
		PlayerPrefs.path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "grid-bomb", "prefs.txt");
		Host.Load("Home");
		Host.Frame();
		Console.Write(Show());
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Command(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				Console.WriteLine("? " + e.Message);
			}
			Console.Write(Show());
		}
	}

	/// <summary>A typed number, read the same in any locale.</summary>
	static float Number(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs one typed command: click, key, drag, wait, room or server.</summary>
	public static void Command(string[] w)
	{
		switch (w.Length > 0 ? w[0] : "")
		{
			case "click":
				Click(w[1]);
				Host.Frame();
				break;
			case "key":
				Host.Keys(Enum.Parse<KeyCode>(w[1] == "Space" || w[1] == "Escape" ? w[1] : w[1] + "Arrow"));
				Host.Run(Number(w[2]));
				Host.Keys();
				Host.Frame();
				break;
			case "drag":
				Host.Mouse(true, new Vector3(Number(w[1]), Number(w[2]), 0));
				Host.Frame();
				Host.Mouse(true, new Vector3(Number(w[3]), Number(w[4]), 0));
				Host.Run(Number(w[5]));
				Host.Mouse(false, new Vector3(Number(w[3]), Number(w[4]), 0));
				Host.Frame();
				break;
			case "wait":
				Host.Run(Number(w[1]));
				break;
			case "room":
				PhotonNetwork.AddRoom(w[1], int.Parse(w[2]), int.Parse(w[3]), !w.Contains("closed"), w.Length > 4 && w[4] != "closed" ? int.Parse(w[4]) : 1);
				Host.Frame();
				break;
			case "server":
				PhotonNetwork.SetReachable(w[1] == "on");
				Host.Frame();
				break;
			default:
				throw new ArgumentException("commands: click NAME, key KEY SECONDS, drag X1 Y1 X2 Y2 SECONDS, wait SECONDS, room NAME PLAYERS SIZE [MAP] [closed], server on|off, quit");
		}
	}

	/// <summary>Presses the button of the active object of that name.</summary>
	public static void Click(string name)
	{
		Button b = Host.objects.Where(x => x.name == name && x.activeInHierarchy).Select(x => x.GetComponent<Button>()).FirstOrDefault(x => x != null);
		if (b == null)
		{
			throw new ArgumentException("no button " + name);
		}
		b.onClick.Invoke();
	}

	static int logged;

	/// <summary>The scene, its texts and images, what the stand-ins logged since, and in Main the map of cells.</summary>
	public static string Show()
	{
		StringBuilder s = new StringBuilder("== " + Host.SceneName + "\n");
		foreach (GameObject go in Host.objects.Where(x => x.activeInHierarchy))
		{
			Text t = go.GetComponent<Text>();
			if (t != null && t.enabled)
			{
				s.Append(go.name + ": " + t.text.Replace("\n", " ") + "\n");
			}
			Image i = go.GetComponent<Image>();
			if (i != null && i.enabled)
			{
				s.Append(go.name + ": " + colour(i.color) + "\n");
			}
		}
		logged = Math.Min(logged, Host.log.Count);
		foreach (string l in Host.log.Skip(logged))
		{
			s.Append("> " + l + "\n");
		}
		logged = Host.log.Count;
		if (Host.SceneName == "Main")
		{
			s.Append(Map());
		}
		return s.ToString();
	}

	static string colour(Color c)
	{
		foreach (string n in new[] { "white", "black", "gray", "yellow", "red", "green", "blue", "cyan", "magenta" })
		{
			if ((Color)typeof(Color).GetProperty(n).GetValue(null) == c)
			{
				return n;
			}
		}
		return c.ToString();
	}

	/// <summary>One character a cell from the top row down: P player, E enemy, * flame, o bomb, # brick, X wall, T tree, U upgrade, . empty.</summary>
	public static string Map()
	{
		string order = "PE*o#XTU";
		string[] tags = { "Player", "Enemy", "Flame", "Bomb", "Brick", "Wall", "Tree", "Upgrade" };
		StringBuilder s = new StringBuilder();
		for (float y = Global.TopBG.y; y >= Global.BottomBG.y; y--)
		{
			for (float x = Global.BottomBG.x; x <= Global.TopBG.x; x++)
			{
				int best = order.Length;
				foreach (GameObject go in Host.objects)
				{
					int k = Array.IndexOf(tags, go.tag);
					Vector3 p = go.transform.position;
					if (k >= 0 && k < best && go.activeInHierarchy && Math.Floor(p.x) + .5 == x && Math.Floor(p.y) + .5 == y)
					{
						best = k;
					}
				}
				s.Append(best < order.Length ? order[best] : '.');
			}
			s.Append('\n');
		}
		return s.ToString();
	}
}
