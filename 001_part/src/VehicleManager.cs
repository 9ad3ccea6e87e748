/*
 * Spawns and culls AI vehicles around the player on a timer, using spawn points and waypoints that
 * Start collects by tag. Every checkFrequency seconds of Time.fixedTime, Update tops the vehicles
 * list up toward maxVehicleCount through FindSpawnPoints and SpawnVehicle. It then destroys
 * vehicles by their distance from the main camera, with a shorter limit behind the camera than in
 * front of it. Vehicles created elsewhere can join the same list through RegisterVehicle, which
 * ignores duplicates. Other code can read a copy of the list, remove vehicles, or ask for the
 * nearest waypoint.
 */
using System;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;
[UnityEngine.AddComponentMenu("Acme Studio/Gamelogic/Vehicle Manager")]
[Serializable]
public class VehicleManager : UnityEngine.MonoBehaviour {
	public UnityEngine.GameObject[] prefabs;
	
	public UnityEngine.GameObject[] spawnPoints;
	
	/// <summary>
	/// Seeded in Start from objects tagged AI; outside code reaches it only through the methods
	/// below.
	/// </summary>
	private Array vehicles = new UnityScript.Lang.Array();
	
	public Array waypoints = new UnityScript.Lang.Array();
	
	public int maxVehicleCount = 20;
	
	public int maxSimultaneousSpawn = 3;
	
	public float minPlayerDistance = 80;
	
	public float maxPlayerDistance = 200;
	
	public float despawnDistanceFront = 200;
	
	public float despawnDistanceRear = 80;
	
	public float checkFrequency = 3;
	
	private float checkTimer = 0;
	
	public virtual void Start() {
		// Registers with Global in Start; OnDestroy clears the registration with null.
		Global.SetVehicleManager((VehicleManager)gameObject.GetComponent(typeof(VehicleManager)));
		vehicles = (UnityScript.Lang.Array)UnityEngine.GameObject.FindGameObjectsWithTag("AI");
		// Any spawn points set in the inspector are replaced by the objects tagged
		// VehicleSpawnPoint.
		spawnPoints = UnityEngine.GameObject.FindGameObjectsWithTag("VehicleSpawnPoint");
		waypoints = (UnityScript.Lang.Array)UnityEngine.GameObject.FindGameObjectsWithTag("VehicleWaypoint");
	}
	
	public virtual void Update() {
		if (checkTimer <= UnityEngine.Time.fixedTime) {
			checkTimer = UnityEngine.Time.fixedTime + checkFrequency;
			if (vehicles.length < maxVehicleCount) {
				// With 20 allowed and 18 present, this asks for 2, still subject to the
				// maxSimultaneousSpawn clamp.
				SpawnVehicles(maxVehicleCount - vehicles.length);
			}
			RemoveFarVehicles();
		}
	}
	
	public virtual void OnDestroy() {
		Global.SetVehicleManager(null);
	}
	
	public virtual void SpawnVehicles(int count) {
		if (count > maxSimultaneousSpawn) {
			count = maxSimultaneousSpawn;
		}
		Array spawnPoints = FindSpawnPoints(count);
		
		// FindSpawnPoints here never returns null; an empty result just spawns nothing.
		foreach (UnityEngine.GameObject spawnPoint in spawnPoints) {
			SpawnVehicle(spawnPoint);
		}
	}
	
	public virtual void SpawnVehicle(UnityEngine.GameObject sp) {
		if ((!((bool)sp)) || prefabs.Length == 0) {
			return;
		}
		int ind = UnityEngine.Random.Range(0, prefabs.Length);
		UnityEngine.GameObject prefab = prefabs[ind];
		// The vehicle is lowered to the bottom of the spawn point collider plus 0.25; for a
		// collider 4 units tall, it sits 1.75 below the point's position.
		UnityEngine.GameObject vehicle = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab, sp.transform.position - new UnityEngine.Vector3(0, sp.collider.bounds.size.y / 2 - 0.25f, 0), sp.transform.rotation);
		RegisterVehicle(vehicle);
	}
	
	public virtual Array FindSpawnPoints(int count) {
		int foundCount = 0;
		Array foundSpawnPoints = new UnityScript.Lang.Array();
		UnityEngine.GameObject player = Global.GetPlayer();
		float distToPlayer = 0;
		float angleToPlayer = 0;
		// Points are scanned in array order without shuffling, so the earliest qualifying ones in
		// that order are used first.
		foreach (UnityEngine.GameObject sp in spawnPoints) {
			distToPlayer = UnityEngine.Vector3.Distance(player.transform.position, sp.transform.position);
			if (distToPlayer < minPlayerDistance || distToPlayer > maxPlayerDistance) {
				continue;
			}
			// The dot product of the forward vector with the unit direction is the cosine of the
			// angle between them; a negative value means the point is behind the player, and a
			// point exactly to the side (0) is kept.
			angleToPlayer = UnityEngine.Vector3.Dot(player.transform.forward, (sp.transform.position - player.transform.position).normalized);
			if (angleToPlayer < 0) {
				continue;
			}
			// Each spawn point needs a TriggerArea component. A point is skipped while any AI or
			// the player is inside it.
			if (((TriggerArea)sp.GetComponent(typeof(TriggerArea))).aiCount != 0 || ((TriggerArea)sp.GetComponent(typeof(TriggerArea))).IsPlayerInside()) {
				continue;
			}
			UnityEngine.Plane[] cameraPlanes = UnityEngine.GeometryUtility.CalculateFrustumPlanes(UnityEngine.Camera.main);
			// A point outside the view frustum is accepted without a raycast. A visible one is
			// kept only if the ray from the camera hits something.
			if (UnityEngine.GeometryUtility.TestPlanesAABB(cameraPlanes, sp.collider.bounds)) {
				UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
				UnityEngine.Vector3 direction = (sp.transform.position - UnityEngine.Camera.main.transform.position).normalized;
				if (!UnityEngine.Physics.Raycast(UnityEngine.Camera.main.transform.position, direction, out hit, distToPlayer)) {
					continue;
				}
			}
			foundSpawnPoints.Push(sp);
			foundCount++;
			if (foundCount >= count) {
				break;
			}
		}
		return foundSpawnPoints;
	}
	
	public virtual void RemoveFarVehicles() {
		int count = 0;
		for (int i = 0; i < vehicles.length; i++) {
			UnityEngine.GameObject v = (UnityEngine.GameObject)vehicles[i];
			if (!((bool)v)) {
				count++;
				continue;
			}
			float dist = UnityEngine.Vector3.Distance(UnityEngine.Camera.main.transform.position, v.transform.position);
			// A negative dot means the vehicle is behind the camera. With the defaults, a vehicle
			// 100 units behind is removed, but one 100 units ahead is kept until it passes 200.
			float angle = UnityEngine.Vector3.Dot(UnityEngine.Camera.main.transform.forward, (v.transform.position - UnityEngine.Camera.main.transform.position).normalized);
			if (angle < 0) {
				if (dist > despawnDistanceRear) {
					UnityEngine.Object.Destroy((UnityEngine.Object)vehicles[count]);
					vehicles.RemoveAt(count);
					// The next entry moves into this slot, so it is checked next.
					count--;
					i--;
				}
			}
			else if (dist > despawnDistanceFront) {
				UnityEngine.Object.Destroy((UnityEngine.Object)vehicles[count]);
				vehicles.RemoveAt(count);
				count--;
				i--;
			}
			count++;
		}
	}
	
	public virtual void RemoveVehiclesInRange(UnityEngine.Vector3 pos, float range) {
		int count = 0;
		for (int i = 0; i < vehicles.length; i++) {
			UnityEngine.GameObject v = (UnityEngine.GameObject)vehicles[i];
			if (!((bool)v)) {
				count++;
				continue;
			}
			float dist = UnityEngine.Vector3.Distance(pos, v.transform.position);
			// Only vehicles strictly closer than range are removed; destroyed entries are stepped
			// over and stay in the list.
			if (dist < range) {
				UnityEngine.Object.Destroy((UnityEngine.Object)vehicles[count]);
				vehicles.RemoveAt(count);
				// The next entry moves into this slot, so it is checked next.
				count--;
				i--;
			}
			count++;
		}
	}
	
	public virtual void RemoveAll() {
		int count = 0;
		foreach (UnityEngine.GameObject v in vehicles) {
			// Entries already destroyed are skipped rather than passed to Destroy again.
			if ((bool)v) {
				UnityEngine.Object.Destroy((UnityEngine.Object)vehicles[count]);
			}
			count++;
		}
		vehicles = new UnityScript.Lang.Array();
	}
	
	public virtual void RegisterVehicle(UnityEngine.GameObject v) {
		// The duplicate check is a linear scan using Unity object equality.
		if (!(IsRegistered(v))) {
			vehicles.Push(v);
		}
	}
	
	public virtual bool IsRegistered(UnityEngine.GameObject v) {
		foreach (UnityEngine.GameObject registered in vehicles) {
			if (v == registered) {
				return true;
			}
		}
		return false;
	}
	
	public virtual void RemoveVehicle(UnityEngine.GameObject v) {
		bool registered = false;
		int count = 0;
		for (int i = 0; i < vehicles.length; i++) {
			UnityEngine.GameObject vehicle = (UnityEngine.GameObject)vehicles[i];
			if (v == vehicle) {
				UnityEngine.Object.Destroy((UnityEngine.Object)vehicles[count]);
				vehicles.RemoveAt(count);
				registered = true;
			}
			count++;
		}
		// A vehicle that was never in the list is still destroyed, so callers can use this for any
		// vehicle.
		if (!(registered)) {
			UnityEngine.Object.Destroy(v);
		}
	}
	
	public virtual Array GetAllVehicles() {
		// Callers get a new array built from the list's contents, not the list object itself.
		UnityEngine.GameObject[] temp = new UnityEngine.GameObject[vehicles.length];
		System.Array.Copy(vehicles.ToBuiltin(typeof(UnityEngine.GameObject)), temp, vehicles.length);
		return (Array)temp;
	}
	
	public virtual Array GetWaypoints() {
		// Returns the live list, so changes a caller makes show up in this manager.
		return waypoints;
	}
	
	public virtual UnityEngine.GameObject FindNearestWaypoint(UnityEngine.Vector3 pos) {
		if (waypoints.length == 0) {
			return null;
		}
		// The 10000 start means a waypoint that far or farther is never chosen, and null is
		// returned if all are. The strict comparison keeps the first waypoint when distances tie.
		float minDist = 10000;
		UnityEngine.GameObject nearest = null;
		foreach (UnityEngine.GameObject waypoint in waypoints) {
			float dist = UnityEngine.Vector3.Distance(pos, waypoint.transform.position);
			if (dist < minDist) {
				nearest = waypoint;
				minDist = dist;
			}
		}
		return nearest;
	}
	
	public virtual void randomizeArray(Array arr) {
		for (int i = 0; i < arr.length; i++) {
			// Uses the same swap scheme as the pedestrian shuffle: each slot trades with a random
			// slot at or after it.
			swap(arr, i, UnityEngine.Random.Range(i, arr.length));
		}
	}
	
	public virtual void swap(Array arr, int id1, int id2) {
		object temp = arr[id1];
		arr[id1] = arr[id2];
		arr[id2] = temp;
	}
}
