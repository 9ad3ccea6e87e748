using UnityEngine;

/*
OLD
*/
[System.Serializable]
public class SmoothFollow : MonoBehaviour {

	/// <summary>
	/// Follows the target from behind, damping only yaw and height; pitch and roll of the target
	/// are ignored.
	/// </summary>
	public Transform target;
	public float distance;
	public float height;
	public float heightDamping;
	public float rotationDamping;

	/// <summary>
	/// Defaults are set in the constructor so that values saved in the inspector still override
	/// them after load.
	/// </summary>
	public SmoothFollow() {
		distance = 10.0f;
		height = 5.0f;
		heightDamping = 2.0f;
		rotationDamping = 3.0f;
	}

	// Update is called once per frame
	public void LateUpdate () {
		// Early out if we don't have a target
		if (target == null) {
			return;
		}

		// Calculate the current rotation angles
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		// Damp the height
		currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
		
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		transform.position = target.position;
		// Offset uses the damped yaw, not the target's yaw, so the camera swings round gradually
		// after a turn.
		transform.position -= currentRotation * Vector3.forward * distance;
		
		// Set the height of the camera
		transform.position =  new Vector3 (transform.position.x, currentHeight, transform.position.z);
		
		// Always look at the target
		transform.LookAt (target);
	}
}
