// Stand-in for the Unity engine's UI (UnityEngine.UI): texts, images and buttons, drawn nowhere; the host reads them.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent
		{
			readonly List<Action> listeners = new List<Action>();
			public void AddListener(Action call) { listeners.Add(call); }
			public void RemoveAllListeners() { listeners.Clear(); }
			public void Invoke()
			{
				foreach (Action a in listeners.ToArray())
				{
					a();
				}
			}
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}
