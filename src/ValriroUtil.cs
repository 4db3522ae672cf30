/*
 * Static helpers that check active pooled objects by name or position, and load a named sprite
 * from a resource folder.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ValriroUtil {
	/// <summary>
	/// Counts active audio objects with exactly this name. For example, limit 2 with two playing
	/// copies gives true. A limit of 0 or less always gives true.
	/// </summary>
	public static bool isAudioExit(string soundName, int limit)
	{
		List<GameObject> tmpSounds = ObjectPoolerManager.Instance.AudioPooler.PooledObjects
				.Where(x => x.activeSelf && x.name.Equals(soundName)).ToList();
		if (tmpSounds.Count >= limit) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Gives true when no object is active, including for an empty list.
	/// </summary>
	public static bool isListDisable(List<GameObject> objs)
	{
		bool isEnd = true;
		if (objs.Where(x => x.activeSelf).Count() > 0) {
			isEnd = false;
		}
		return isEnd;
	}
	/// <summary>
	/// Matching uses Vector3.Equals, which compares each component exactly, so a position of 1.0001
	/// does not match 1.
	/// </summary>
	public static bool isHasPos(List<GameObject> objs, Vector3 pos)
	{
		List<GameObject> tmp = objs.Where(x => x.activeSelf && x.transform.position.Equals(pos)).ToList();
		if (tmp.Count > 0) {
			return true;
		}
		return false;
	}
	public static bool isHasPos(Transform[] objs, Vector3 pos)
	{
		List<Transform> tmp = objs.Where(x => x.gameObject.activeSelf && x.transform.position.Equals(pos)).ToList();
		if (tmp.Count > 0) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Scans every sprite under path and returns the first whose name matches. With no match, it
	/// returns the Sprite created up front rather than null.
	/// </summary>
	public static Sprite getSpritePath(string path, string name)
	{
		Sprite[] tmp = Resources.LoadAll<Sprite>(path);
		Sprite check = new Sprite();
		for (int i = 0; i < tmp.Length; i++) {
			if (tmp[i].name.Equals(name)) {
				check = tmp[i];
				break;
			}
		}
		return check;
	}
}
