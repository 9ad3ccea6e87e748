using UnityEngine;

/// <summary>
/// A point of a vehicle or pedestrian path, linked to the points before and after it.
/// </summary>
[AddComponentMenu("Bluefin Studio/AI/Waypoint")]
[System.Serializable]
public class Waypoint : MonoBehaviour {

	public float range = 5;
	public float speed = 30;
	public bool reverse;
	public bool noSpawning;
	public GameObject[] nextWaypoints = new GameObject[0];
	public GameObject[] prevWaypoints = new GameObject[0];
}
