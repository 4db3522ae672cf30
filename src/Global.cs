/*
 * Static fields that act as game-wide state read and written by many scripts. They cover the
 * chosen map, player stats, timers, enemy counts and spawn positions, along with storage key
 * strings and store item identifiers. ImportMap.Awake rewrites the camera, map, timer, background,
 * upgrade and spawn fields each time a level loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class Global
{

    public static bool mIsOffLine;
    public static string sRegionName = "...";
    public static byte sMaxPlayer = 8;
    public static string sPhotonVer = "1.7";
    public static int rangeFlame;
    public static int bombLimit;
    public static int bombCurrent;
    public static float playerSpeed;
    public static int[] UpgradeState;

    public static int score = 0;
    public static string KEY_PLAYER_NAME = "KEY_PLAYER_NAME";
    public static string KEY_PLAYER_WIN = "KEY_PLAYER_WIN";
    public static string KEY_PLAYER_LOSE = "KEY_PLAYER_LOSE";
    public static string KEY_PLAYER_COLOR = "KEY_PLAYER_COLOR";
    /// <summary>
    /// This array has eight entries, the same count as sMaxPlayer.
    /// </summary>
    public static Color[] mPlayerColors = new Color[] { Color.white, Color.yellow, Color.green, Color.blue, Color.red, Color.cyan, Color.gray, Color.magenta };

    public static int curKill;
    public static int curDeath;

    public static float camX;
    public static float camY;

    public static Vector2 TopBG;
    public static Vector2 BottomBG;

    public static bool isDead;
    public static float time;
    public static float totalTime;

    public static int totalEnemy;
    public static int curEnemy;

    public static int statePlayer;

    public static int map;

    /// <summary>
    /// ImportMap sets this to (map - 1) / 12, so maps 1 to 12 give 0 and maps 13 to 24 give 1.
    /// </summary>
    public static int mMapState;

    /// <summary>
    /// ImportMap rebuilds this list on every load. It holds one entry when offline, or one entry
    /// per Player element when online.
    /// </summary>
    public static List<Vector2> mPlayerPos;

    public static string PACKAGE_NAME = "com.valriro.bomberman";

    /// <summary>
    /// Each identifier is the package name followed by a dot and a number suffix.
    /// </summary>
    public static string[] SKU = new string[] { PACKAGE_NAME + ".1", PACKAGE_NAME + ".5", PACKAGE_NAME + ".20", PACKAGE_NAME + ".50" };



}
