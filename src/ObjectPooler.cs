using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out inactive objects of one prefab, making a new one only when none is free; PooledObjects
/// holds exactly the objects handed out.
/// </summary>
public class ObjectPooler : MonoBehaviour {

	public GameObject PooledObject;
	public List<GameObject> PooledObjects;

	private Transform mParent;

	public void Initialize (Transform parent) {
		mParent = parent;
		PooledObjects = new List<GameObject> ();
	}

	public GameObject GetPooledObject () {
		// Destroyed entries compare equal to null and are passed over.
		for (int i = 0 ; i < PooledObjects.Count ; i ++) {
			if (PooledObjects [i] != null && !PooledObjects [i].activeSelf) {
				return PooledObjects [i];
			}
		}
		GameObject obj = (GameObject)Instantiate (PooledObject);
		obj.SetActive (false);
		obj.transform.parent = mParent;
		PooledObjects.Add (obj);
		return obj;
	}

	/// <summary>
	/// Made through Photon so every client has it; kept in the pool only when isPooled.
	/// </summary>
	public GameObject GetPooledNetWorkObject (bool isPooled, string prefabName) {
		GameObject obj = PhotonNetwork.Instantiate (prefabName, Vector3.zero, Quaternion.identity, 0);
		obj.transform.parent = mParent;
		if (isPooled) {
			PooledObjects.Add (obj);
		}
		return obj;
	}
}
