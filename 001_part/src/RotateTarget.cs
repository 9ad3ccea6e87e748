/*
 * Spins the assigned object every frame by rotationPerUpdate degrees per second on each axis,
 * optionally reversing the direction once at start.
 */
using UnityEngine;

[AddComponentMenu("Harbor Forge/Other/Constant Rotation")]
[System.Serializable]
public class RotateTarget : MonoBehaviour {
	
	public			GameObject	@object;
	public			Vector3		rotationPerUpdate = new Vector3(0, 1, 0);
	
	public			bool		randomInverseDirection = false;
	
	public virtual void Start(){
		var checkValue = true;
		if (randomInverseDirection == checkValue)
			if (Random.Range(0,10) > 5)
				rotationPerUpdate = -rotationPerUpdate;
	}
	
	public virtual void Update(){
		@object.transform.Rotate(rotationPerUpdate.x * Time.deltaTime, 
		                         rotationPerUpdate.y * Time.deltaTime, 
		                         rotationPerUpdate.z * Time.deltaTime);
	}
}
