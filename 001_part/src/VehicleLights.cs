/*
 * Shows the brake light renderers while the Vehicle on the same object is braking or holding the
 * handbrake, and hides them otherwise.
 */
using UnityEngine;

/// <summary>
/// Vehicle lights. Control headlights, taillights, brakelights and reverselights
/// </summary>
[System.Serializable]
[AddComponentMenu("CysaLio/Vehicle/Brakelights")]
public class VehicleLights : MonoBehaviour
{
	private Vehicle vehicleScript;
	
	public bool headlightsOn;
	public GameObject[] headlights;
	
	public bool brakelightsEnabled = true;
	/// <summary>
	/// Tracks what the renderers currently show, so they are toggled only on the frame the brake
	/// state changes.
	/// </summary>
	private bool brakelightsOn;
	public GameObject[] brakelights;

	void Awake ()
	{
		vehicleScript = GetComponent(typeof(Vehicle)) as Vehicle;
	}

	// Called every frame
	void Update ()
	{
		if (brakelightsEnabled) {
			if ((vehicleScript.braking || vehicleScript.handbrake) && !brakelightsOn) {
				brakelightsOn = true;
				foreach(GameObject go in brakelights)
					go.renderer.enabled = true;
				
			} else if (!vehicleScript.braking && !vehicleScript.handbrake && brakelightsOn) {
				brakelightsOn = false;
				foreach(GameObject go in brakelights)
					go.renderer.enabled = false;
			}
		}
	}
}
