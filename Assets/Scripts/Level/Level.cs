/*
 * Holds one level's number, target speed and number of targets.
 */
using UnityEngine;

[System.Serializable]
public class Level{
	public float speed;
	public int nMadcons;
	public int level;

	public static int ad_State;
	public static bool haveConnection;

	public Level(int _level, float _speed, int _nMadcons) {
		level = _level;
		speed = _speed;
		nMadcons = _nMadcons;
	}
}
