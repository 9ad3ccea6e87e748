using UnityEngine;

/*
This camera smoothes out rotation around the y-axis and height.

There are many different ways to smooth the rotation but doing it this way gives you a lot of control over how the camera behaves.

For every of those smoothed values we calculate the wanted value and the current value.
Then we smooth it using the Lerp function.
Then we apply the smoothed values to the transform's position.
*/
[System.Serializable]
[UnityEngine.AddComponentMenu("Example Games/Camera/Vehicle Camera")]
public class VehicleCamera : MonoBehaviour {

	public Transform target;
	public float height;
	public float distance;
	float currentHeight;
	public float heightDamping;
	public float rotationDamping;
	public bool trailerView;
	float tempAngle;
	float tempMultiplier;
	float tempDistance;
	float currentVelocity;
	bool cameraReversed;

	public VehicleCamera() {
		height = 10.0f;
		distance = 20.0f;
		heightDamping = 2.0f;
		rotationDamping = 3.0f;
	}

	/// <summary>
	/// Start only places the camera when no target was assigned; an assigned target keeps whatever
	/// start position the scene gave.
	/// </summary>
	public void Start () {
		// Early out if we don't have a target
		if (target == null) {
			// Throws if no object is tagged Player, because the lookup result is dereferenced
			// before any null check.
			target = GameObject.FindGameObjectWithTag ("Player").transform;
			if (target != null && target.transform.FindChild("CameraTarget"))
				target = target.transform.FindChild("CameraTarget");
			
			// Snaps straight to the resting spot behind the target so the first frames do not lerp
			// in from the scene origin.
			var wantedRotationAngle = target.eulerAngles.y;
			currentHeight = target.position.y + height;
			
			// Set the position of the camera on the x-z plane to:
			// distance meters behind the target
			transform.position = target.position;
			transform.position -= Quaternion.Euler(0, wantedRotationAngle, 0) * Vector3.forward * distance;
			
			// Set the height of the camera
			transform.position =  new Vector3(transform.position.x, currentHeight, transform.position.z);
			
			// Always look at the target
			transform.LookAt (target);
		}
	}

	/// <summary>
	/// Reads the parent's forward speed in local space; currentVelocity is only written here and
	/// not read by the camera itself.
	/// </summary>
	public void FixedUpdate() {
		if (target != null && target.parent != null && target.parent.rigidbody != null) 
			currentVelocity = target.parent.transform.InverseTransformDirection(target.parent.rigidbody.velocity).z;
	}

	public void SwitchCamera() {
		cameraReversed = !cameraReversed;
	}

	// Update is called once per frame
	public void LateUpdate () {
		// Early out if we don't have a target
		if (target == null) {
			return;
		}

		// Calculate the current rotation angles
		var wantedRotationAngle = target.eulerAngles.y;
		// Adding 180 flips the camera to face backwards; LerpAngle takes the short way round, so
		// the turn never spins past 180 degrees.
		if (cameraReversed) {
			wantedRotationAngle+= 180;
		}
		var wantedHeight = target.position.y + height;
		
		var currentRotationAngle = transform.eulerAngles.y;

		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);

		// Damp the height
		this.currentHeight = Mathf.Lerp(this.currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

		// The ray runs from the target out to the wanted position, so when a wall is hit the camera
		// sits at the hit point, nearer than the wanted position, in front of the obstacle.
		RaycastHit hit = new RaycastHit();


		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target
		Vector3 wantedPosition = target.position - currentRotation * Vector3.forward * distance;
		// Height is lerped separately from yaw, so the ray direction tilts up or down with the
		// current damped height.
		wantedPosition.y = currentHeight;

		Vector3 direction = (wantedPosition-target.position).normalized;

		if (Physics.Raycast(target.position, direction, out hit, Vector3.Distance(target.position, wantedPosition))) {
			transform.position = hit.point;
		} else {
			transform.position = wantedPosition;
		}
		
		// Always look at the target
		transform.LookAt (target);
	}
}
