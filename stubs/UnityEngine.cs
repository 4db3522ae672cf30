// Stand-in for the Unity engine (UnityEngine): objects, components, transforms, lifecycle messages, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's objects, components and transforms as plain fields, with Host sending every
	/// lifecycle message by reflection.
	/// </summary>
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = gone(a), bNull = gone(b);
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		static bool gone(Object o) { return ReferenceEquals(o, null) || o.destroyed || o is Component && ((Component)o).go.destroyed; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) { return Host.clone((GameObject)original, null); }
		/// <summary>
		/// The rotation argument is ignored, and a component passed as original fails the cast,
		/// unlike Unity, which applies the rotation and clones a component's whole object.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Host.clone((GameObject)original, position); }
		/// <summary>
		/// Only a GameObject is queued for removal, and a component passed here is ignored, unlike
		/// Unity, which removes just that component.
		/// </summary>
		public static void Destroy(Object obj) { Host.destroy(obj); }
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool active = true;
		internal bool asset;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Host.created(this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
			{
				Host.activeChanged(this, !was);
			}
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.go = this;
			components.Add(c);
			Host.added(c);
			return c;
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			collect(transform, list);
			return list.ToArray();
		}

		static void collect<T>(Transform t, List<T> list)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				return;
			}
			list.AddRange(t.gameObject.components.OfType<T>());
			foreach (Transform c in t.children)
			{
				collect(c, list);
			}
		}

		public static GameObject Find(string name)
		{
			return Host.objects.FirstOrDefault(x => x.name == name && x.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		internal virtual Component copy()
		{
			// Copies every field, private ones included, and leaves lists and arrays shared with
			// the original, unlike Unity's Instantiate, which copies only serialized fields and
			// gives the clone its own.
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.awoken && gameObject.activeInHierarchy)
				{
					Host.send(mb, value ? "OnEnable" : "OnDisable");
				}
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override Component copy()
		{
			MonoBehaviour c = (MonoBehaviour)base.copy();
			c.awoken = false;
			c.started = false;
			return c;
		}

		public void Invoke(string methodName, float time)
		{
			Host.invokes.Add(new Host.Timer { owner = this, method = methodName, due = Host.time + time });
		}

		public void CancelInvoke()
		{
			Host.invokes.RemoveAll(x => x.owner == (object)this);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			Host.step(c);
			if (!c.done)
			{
				Host.coroutines.Add(c);
			}
			return c;
		}

		public void StopCoroutine(Coroutine routine)
		{
			routine.done = true;
		}
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int frame;
		internal double due;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform mParent;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 mPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Vector3 position
		{
			get { return mPosition; }
			set { shift(value - mPosition); mPosition = value; }
		}

		void shift(Vector3 d)
		{
			foreach (Transform c in children)
			{
				c.mPosition += d;
				c.shift(d);
			}
		}

		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (mParent != null)
				{
					mParent.children.Remove(this);
				}
				mParent = value;
				if (value != null)
				{
					value.children.Add(this);
				}
			}
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		/// <summary>Moves along the object's own axes: turned by eulerAngles (z, then x, then y).</summary>
		public void Translate(Vector3 v)
		{
			double s, c, x = v.x, y = v.y, z = v.z, t;
			turn(eulerAngles.z, out s, out c);
			t = x * c - y * s; y = x * s + y * c; x = t;
			turn(eulerAngles.x, out s, out c);
			t = y * c - z * s; z = y * s + z * c; y = t;
			turn(eulerAngles.y, out s, out c);
			t = x * c + z * s; z = -x * s + z * c; x = t;
			position = position + new Vector3((float)x, (float)y, (float)z);
		}

		static void turn(float degrees, out double s, out double c)
		{
			double d = degrees % 360;
			if (d < 0)
			{
				d += 360;
			}
			if (d % 90 == 0)
			{
				int q = (int)(d / 90);
				s = new double[] { 0, 1, 0, -1 }[q];
				c = new double[] { 1, 0, -1, 0 }[q];
				return;
			}
			s = Math.Sin(d * Math.PI / 180);
			c = Math.Cos(d * Math.PI / 180);
		}
	}
}
