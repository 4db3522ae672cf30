/*
 * Creates one ObjectPooler for each assigned prefab when the component wakes, and exposes them
 * through a static Instance so other scripts can fetch pooled objects. Awake sets Instance and
 * then runs initBasic. For every canvas prefab and every non-null single prefab, initBasic creates
 * an empty holder GameObject, adds an ObjectPooler, gives it the prefab, parents the holder, and
 * calls Initialize with the transform the pooled objects belong under. A pool whose prefab is left
 * unassigned is not built here, and its field keeps whatever the inspector held.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectPoolerManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake. If several managers wake, the last one overwrites it.
	/// </summary>
	public static ObjectPoolerManager Instance{ get; private set;}

	public ObjectPooler ExplosionPooler;
	public GameObject ExplosionPrefab;

	public ObjectPooler BrickPooler;
	public GameObject BrickPrefab;

	public ObjectPooler WallPooler;
	public GameObject WallPrefab;

	public ObjectPooler UpgradePooler;
	public GameObject UpgradePrefab;

	public ObjectPooler BGPooler;
	public GameObject BGPrefab;

	public ObjectPooler FootPooler;
	public GameObject FootPrefab;

	public ObjectPooler TreePooler;
	public GameObject TreePrefab;

	public ObjectPooler BrickExplosionPooler;
	public GameObject BrickExplosionPrefab;

	public ObjectPooler BombExplosionPooler;
	public GameObject BombExplosionPrefab;

	public ObjectPooler DeathPooler;
	public GameObject DeathPrefab;

	public ObjectPooler EnemyPooler;
	public GameObject EnemyPrefab;

	public ObjectPooler AudioPooler;
	public GameObject AudioPrefab;

	/// <summary>
	/// parent receives every single-prefab holder and most pooled objects. Canvas holders go under
	/// parent1, and their pooled objects go under parent2.
	/// </summary>
	public Transform parent;
	public Transform parent1;
	public Transform parent2;

	/// <summary>
	/// CanvasPooler needs at least as many slots as CanvasPrefab has entries, because initBasic
	/// writes CanvasPooler[i] by index instead of adding. A shorter list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public List<ObjectPooler> CanvasPooler;
	public List<GameObject> CanvasPrefab;

	void Awake () {

		Instance = this;
		initBasic ();

	}
	void Start()
	{
	}
	public void initBasic()
	{
		// Holders are named CanvasPooler0, CanvasPooler1 and so on, by prefab index.
		for (int i = 0 ; i < CanvasPrefab.Count ; i ++) {

			GameObject tmp = new GameObject ("CanvasPooler" + i);
			// The slot is overwritten with the freshly added component, replacing any pooler
			// assigned in the inspector.
			CanvasPooler [i] = tmp.AddComponent<ObjectPooler> ();
			CanvasPooler [i].PooledObject = CanvasPrefab [i];
			tmp.transform.parent = parent1;
			CanvasPooler [i].Initialize (parent2);
		}
		// Each block below follows the same steps: holder, component, prefab, parent, then
		// Initialize. Only the name and the Initialize target differ.
		if (ExplosionPrefab != null) {
			GameObject tmp = new GameObject ("ExplosionPooler");
			ExplosionPooler = tmp.AddComponent<ObjectPooler> ();
			ExplosionPooler.PooledObject = ExplosionPrefab;
			tmp.transform.parent = parent;
			ExplosionPooler.Initialize (parent);
		}
		if (WallPrefab != null) {
			GameObject tmp = new GameObject ("WallPooler");
			WallPooler = tmp.AddComponent<ObjectPooler> ();
			WallPooler.PooledObject = WallPrefab;
			tmp.transform.parent = parent;
			WallPooler.Initialize (parent);
		}
		if (BrickPrefab != null) {
			GameObject tmp = new GameObject ("BrickPooler");
			BrickPooler = tmp.AddComponent<ObjectPooler> ();
			BrickPooler.PooledObject = BrickPrefab;
			tmp.transform.parent = parent;
			// Bricks are given the scene object named Bricks rather than parent. GameObject.Find
			// returns null when no active object has that name, and reading .transform on it then
			// throws.
			BrickPooler.Initialize (GameObject.Find ("Bricks").transform);
		}
		if (UpgradePrefab != null) {
			GameObject tmp = new GameObject ("UpgradePooler");
			UpgradePooler = tmp.AddComponent<ObjectPooler> ();
			UpgradePooler.PooledObject = UpgradePrefab;
			tmp.transform.parent = parent;
			// Upgrades likewise go under the scene object named Upgrades, so that object must
			// exist and be active when this runs.
			UpgradePooler.Initialize (GameObject.Find ("Upgrades").transform);
		}
		if (BGPrefab != null) {
			GameObject tmp = new GameObject ("BGPooler");
			BGPooler = tmp.AddComponent<ObjectPooler> ();
			BGPooler.PooledObject = BGPrefab;
			tmp.transform.parent = parent;
			BGPooler.Initialize (parent);
		}
		if (FootPrefab != null) {
			GameObject tmp = new GameObject ("FootPooler");
			FootPooler = tmp.AddComponent<ObjectPooler> ();
			FootPooler.PooledObject = FootPrefab;
			tmp.transform.parent = parent;
			FootPooler.Initialize (parent);
		}
		if (TreePrefab != null) {
			GameObject tmp = new GameObject ("TreePooler");
			TreePooler = tmp.AddComponent<ObjectPooler> ();
			TreePooler.PooledObject = TreePrefab;
			tmp.transform.parent = parent;
			TreePooler.Initialize (parent);
		}

		if (BrickExplosionPrefab != null) {
			GameObject tmp = new GameObject ("BrickExplosionPooler");
			BrickExplosionPooler = tmp.AddComponent<ObjectPooler> ();
			BrickExplosionPooler.PooledObject = BrickExplosionPrefab;
			tmp.transform.parent = parent;
			BrickExplosionPooler.Initialize (parent);
		}
		if (BombExplosionPrefab != null) {
			GameObject tmp = new GameObject ("BombExplosionPooler");
			BombExplosionPooler = tmp.AddComponent<ObjectPooler> ();
			BombExplosionPooler.PooledObject = BombExplosionPrefab;
			tmp.transform.parent = parent;
			BombExplosionPooler.Initialize (parent);
		}
		if (DeathPrefab != null) {
			GameObject tmp = new GameObject ("DeathPooler");
			DeathPooler = tmp.AddComponent<ObjectPooler> ();
			DeathPooler.PooledObject = DeathPrefab;
			tmp.transform.parent = parent;
			DeathPooler.Initialize (parent);
		}
		if (EnemyPrefab != null) {
			GameObject tmp = new GameObject ("EnemyPooler");
			EnemyPooler = tmp.AddComponent<ObjectPooler> ();
			EnemyPooler.PooledObject = EnemyPrefab;
			tmp.transform.parent = parent;
			EnemyPooler.Initialize (parent);
		}
		if (AudioPrefab != null) {
			GameObject tmp = new GameObject ("AudioPooler");
			AudioPooler = tmp.AddComponent<ObjectPooler> ();
			AudioPooler.PooledObject = AudioPrefab;
			tmp.transform.parent = parent;
			AudioPooler.Initialize (parent);
		}


	}
	

}
