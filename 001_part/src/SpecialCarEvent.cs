/*
 * On start the event stays enabled only for rolls 0 to 20, which is 21 of 100 values. While it is
 * enabled, the first trigger area that reports triggered spawns a vehicle at the spawn area, sends
 * it toward the waypoint and launches it forward. If the vehicle has a beacon, its lights and
 * siren are switched on.
 */
using UnityEngine;

[System.Serializable]
public class SpecialCarEvent : MonoBehaviour {

	public 		bool 		isEnabled 	= true;
	public 		bool		triggered;
	public		GameObject	vehiclePrefab;
	public		GameObject	spawnArea;
	public		GameObject	vehicleWaypoint;
	public		GameObject[]		triggerAreas;
	public		GameObject	spawnedVehicle;
	
	public virtual void Start(){
		
		int randomized = Random.Range(0,100);
		
		if (randomized > 20)
			isEnabled = false;
	}
	
	public virtual void Update(){
		
		// Fires at most once, and only when Start left the event enabled: after the first trigger
		// area reports, the object is never checked again.
		if (triggered || !isEnabled) 
			return;
		
		foreach (GameObject tArea in triggerAreas){
			if ((tArea.GetComponent (typeof(TriggerArea)) as TriggerArea).triggered){
				StartEvent();
				triggered = true;
				break;
			}
		}
		
	}
	
	public virtual void StartEvent(){
		
		// The spawn point sits below the spawn area's position by half the collider's height minus
		// 0.25; a box 4 units high puts the vehicle 1.75 units lower.
		spawnedVehicle = (GameObject) Instantiate (vehiclePrefab, spawnArea.transform.position - new Vector3 (0, (spawnArea.collider.bounds.size.y)/2-0.25f, 0 ), spawnArea.transform.rotation);
		
		
		(spawnedVehicle.GetComponent (typeof(VehicleAI)) as VehicleAI).waypoint = vehicleWaypoint;

		// Starts the vehicle at 40 units per second along its own forward axis.
		spawnedVehicle.rigidbody.velocity = spawnedVehicle.transform.forward * 40;
		
		// Parenting the vehicle means destroying this event object also destroys the spawned
		// vehicle.
		spawnedVehicle.transform.parent = transform;

		if ((spawnedVehicle.GetComponent (typeof(VehicleBeacon)) as VehicleBeacon)){
			(spawnedVehicle.GetComponent (typeof(VehicleBeacon)) as VehicleBeacon).isEnabled = true;
			(spawnedVehicle.GetComponent (typeof(VehicleBeacon)) as VehicleBeacon).sirenEnabled = true;
			}
	}
	

}
