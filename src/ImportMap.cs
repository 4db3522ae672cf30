/*
 * Builds a level from an XML text resource, placing objects through the shared pools. Awake
 * chooses the map number and places trees and walls at once. It keeps the Bricks, Enemys and
 * Players element sequences, copies the Total attributes into Global, then calls initPlayer.
 * Bricks and enemies appear only when initBricks, initEnemies or initOffLine is called, so those
 * calls must follow Awake. ObjectPoolerManager.Instance must already be set, because every
 * placement draws from its pools.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;
using Game.Controller;

public class ImportMap : MonoBehaviour
{

	public static ImportMap Instance{ get; private set;}

	private IEnumerable<XElement> brickItiems;
	private IEnumerable<XElement> enemyItiems;
	private IEnumerable<XElement> playerItiems;

	public int mMap;

	public bool isOffLine;
	// Use this for initialization
	void Awake () {
		Instance = this;

		Global.camY = Camera.main.orthographicSize;
		Global.camX = Global.camY * Camera.main.aspect;
		// A map number already held in Global wins. The inspector value mMap is used only while
		// Global.map is still 0.
		if (Global.map == 0) {
			Global.map = mMap; 
		}
		Global.mMapState = (Global.map - 1) / 12;


		// The resource path is Map/Map plus the number, e.g. Map/Map5 for map 5. A missing asset
		// leaves textAssets null, so reading its text throws.
		TextAsset textAssets  = Resources.Load("Map/Map"+Global.map) as TextAsset;



		XDocument xml = XDocument.Parse(textAssets.text);
		XElement eMap = xml.Element ("Elements");

		var treeItiems = eMap.Element ("Trees").Elements ("Tree");
		foreach (XElement item in treeItiems) {
			GameObject tmpTree = ObjectPoolerManager.Instance.TreePooler.GetPooledObject ();
			tmpTree.SetActive (true);

			tmpTree.transform.position = new Vector3 (readFloat (item, "X"), readFloat (item, "Y"), 0);
		}
		treeItiems = eMap.Element ("Walls").Elements ("Wall");
		foreach (XElement item in treeItiems) {
			GameObject tmpWall = ObjectPoolerManager.Instance.WallPooler.GetPooledObject ();
			tmpWall.SetActive (true);
			tmpWall.transform.position = new Vector3 (readFloat (item, "X"), readFloat (item, "Y"), 0);
		}
		// These are deferred LINQ queries over the parsed document. They are enumerated again on
		// each later loop or Count call.
		brickItiems = eMap.Element ("Bricks").Elements ("Brick");
		enemyItiems = eMap.Element ("Enemys").Elements ("Enemy");
		playerItiems = eMap.Element ("Players").Elements ("Player");
		var lTotal = eMap.Element ("Total");
		Global.totalTime = readFloat (lTotal, "totalTime");
		Global.TopBG = new Vector2(readFloat (lTotal, "TopBGX"), readFloat (lTotal, "TopBGY"));
		Global.BottomBG = new Vector2(readFloat (lTotal, "BottomBGX"), readFloat (lTotal, "BottomBGY"));
		// UpgradeState is a comma-separated integer list, e.g. "1,0,2" becomes {1, 0, 2}. Any
		// entry that is not an integer makes int.Parse throw.
		string[] lTmp = lTotal.Attribute ("UpgradeState").Value.Split (',');
		Global.UpgradeState = new int[lTmp.Length];
		for(int i = 0 ; i < lTmp.Length; i ++)
			Global.UpgradeState[i] = int.Parse(lTmp[i]);
		Global.mPlayerPos = new List<Vector2> ();
		// Offline, the single start position comes from Total. Online, initPlayer fills this list
		// from the Players elements instead.
		if (Global.mIsOffLine) {
			Global.mPlayerPos.Add (new Vector2 (readFloat (lTotal, "PlayerX"), readFloat (lTotal, "PlayerY")));
		}

		initPlayer ();
	}
	// Map numbers are written with a dot, so they are read the same in any locale.
	float readFloat(XElement item, string name)
	{
		return float.Parse (item.Attribute (name).Value, CultureInfo.InvariantCulture);
	}
	public void initBricks()
	{
		foreach (XElement item in brickItiems) {
			GameObject tmpBrick = null;
			// Online play draws bricks through the pool's networked call, while offline play uses
			// the plain local call.
			if (!Global.mIsOffLine) {
				tmpBrick = ObjectPoolerManager.Instance.BrickPooler.GetPooledNetWorkObject (true, "Brick");
			} else {

				tmpBrick =  ObjectPoolerManager.Instance.BrickPooler.GetPooledObject ();
			}
			tmpBrick.SetActive (true);
			tmpBrick.transform.position = new Vector3 (readFloat (item, "X"), readFloat (item, "Y"), 0);


		}
	}
	public void initOffLine()
	{
		initBricks ();
		initEnemies ();
	}
	public void initPlayer()
	{
		if (Global.mIsOffLine) {

			// The prefab is spawned at the first stored position and parented under the scene
			// object named Players. The online branch creates no object and only collects
			// positions.
			GameObject g = Instantiate (Resources.Load<GameObject> ("MainPlayer"), Global.mPlayerPos [0], Quaternion.identity)as GameObject;
			g.transform.parent = GameObject.Find ("Players").transform;
		} else {
			foreach (XElement item in playerItiems) {
				Global.mPlayerPos.Add (new Vector2 (readFloat (item, "X"), readFloat (item, "Y")));
			}
		}
	}
	public void initEnemies()
	{
		foreach (XElement item in enemyItiems) {
			GameObject tmp  = ObjectPoolerManager.Instance.EnemyPooler.GetPooledObject();
			tmp.SetActive (true);

			tmp.transform.position = new Vector3 (readFloat (item, "X"), readFloat (item, "Y"), 0);
			tmp.GetComponent<Enemy> ().mState = int.Parse (item.Attribute ("State").Value);
		}
		// Both counters start at the number of Enemy elements. For example, six elements set
		// totalEnemy and curEnemy to 6.
		Global.totalEnemy = enemyItiems.Count ();
		Global.curEnemy = enemyItiems.Count ();
	}

}
