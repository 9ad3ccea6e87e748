/*
 * Sets the Player-tagged vehicle's steer to -1 when pressed, and Start finds the vehicle if none
 * is assigned.
 */
using UnityEngine;

[System.Serializable]
public class LeftButton : MonoBehaviour {

	public GameObject vehicle;

	// Use this for initialization
	public void Start () {
		if (vehicle == null) vehicle = GameObject.FindGameObjectWithTag ("Player");
	}

	//character controller
	public void OnPress() {
		vehicle.GetComponent<Vehicle>().steer = -1;
	}
}
