/*
 * Shared static values: two key strings, plus enemy speed and state tables indexed together.
 */
using UnityEngine;

public class GameConstants {

	public static string star = "Star";
	public static string isFirst = "isFirst";

	public static float[] enemy_speed = new float[] { 0, 50,50, 75, 50,100,75,};
	public static int[] enemy_state2 = new int[] { 0, 0, 4, 3, 5, 6,5 };
}
