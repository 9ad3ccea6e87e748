/*
 * Swings the door openAngle degrees about its local X axis while the player is in the detector
 * area, and back to its starting rotation otherwise.
 */
using UnityEngine;

[AddComponentMenu("Harbor Forge/Other/Gate")]
[System.Serializable]
public class RisingGate : MonoBehaviour {

	public		TriggerArea playerDetector;     
	public 		GameObject door;
	public		float speed = 15;
	
	private 	Quaternion baseRotation;
	private 	Quaternion openRotation;
	public 		float openAngle = 70;

	public virtual void Start (){
		baseRotation = door.transform.rotation;
		openRotation = baseRotation * Quaternion.Euler(openAngle, 0, 0);
	}

	public virtual void Update (){
		if (playerDetector.isPlayerInside){
			// Slerping from the current rotation eases the door, so it slows as it nears the
			// target; with speed 15 at 60 fps each frame covers a quarter of the remaining angle.
			door.transform.rotation = Quaternion.Slerp(door.transform.rotation, openRotation, Time.deltaTime * speed);
		}
		else
			door.transform.rotation = Quaternion.Slerp(door.transform.rotation, baseRotation, Time.deltaTime * speed);
	}
}
