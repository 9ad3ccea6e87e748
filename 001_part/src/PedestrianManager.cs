/*
 * Keeps a population of pedestrians near the player. On a timer, Update tops the pedestrians list
 * up toward maxPedestrianCount and then destroys entries that are too far from the main camera.
 * New pedestrians appear at CivilianWaypoint objects found inside a sphere projected ahead of the
 * player vehicle; the candidates are shuffled, and those the camera can see with a clear line of
 * sight are skipped. The pedestrians list is the shared state: Start seeds it from objects tagged
 * Pedestrian, and spawning and removal then edit it in place.
 */
using System;
[UnityEngine.AddComponentMenu("Acme Studio/Gamelogic/Pedestrian Manager")]
[Serializable]
public class PedestrianManager : UnityEngine.MonoBehaviour {
	public virtual void Awake() {
		// Hands this component to Global in Awake; OnDestroy passes null again so Global does not
		// keep a destroyed manager.
		Global.SetPedestrianManager((PedestrianManager)gameObject.GetComponent(typeof(PedestrianManager)));
	}
	public UnityEngine.GameObject[] prefabs;
	
	public UnityScript.Lang.Array pedestrians = new UnityScript.Lang.Array();
	
	public int maxPedestrianCount = 30;
	
	public int maxSimultaneousSpawn = 5;
	
	public float minSphereDistance = 20;
	
	public float maxSphereDistance = 100;
	
	public float sphereRadius = 100;
	
	public float minPlayerDistance = 80;
	
	public float maxPlayerDistance = 200;
	
	public float despawnDistance = 275;
	
	/// <summary>
	/// Seconds between population checks, measured on Time.fixedTime.
	/// </summary>
	public float checkFrequency = 10;
	
	/// <summary>
	/// Starting at 0 makes the first Update run a check at once.
	/// </summary>
	private float checkTimer = 0;
	
	public virtual void Start() {
		pedestrians = (UnityScript.Lang.Array)UnityEngine.GameObject.FindGameObjectsWithTag("Pedestrian");
	}
	
	public virtual void Update() {
		if (checkTimer <= UnityEngine.Time.fixedTime) {
			// With checkFrequency 10 and fixedTime 12.3, the next check runs once fixedTime
			// reaches 22.3.
			checkTimer = UnityEngine.Time.fixedTime + checkFrequency;
			if (pedestrians.length < maxPedestrianCount) {
				// With 30 allowed and 22 present, this asks for 8, which SpawnPedestrians clamps
				// to maxSimultaneousSpawn, so at most 5 appear in one check.
				SpawnPedestrians(maxPedestrianCount - pedestrians.length);
			}
			RemoveFarPedestrians();
		}
	}
	
	public virtual void OnDestroy() {
		Global.SetPedestrianManager(null);
	}
	
	public virtual void SpawnPedestrians(int count) {
		if (count > maxSimultaneousSpawn) {
			count = maxSimultaneousSpawn;
		}
		UnityScript.Lang.Array spawnPoints = FindSpawnPoints(count);
		// FindSpawnPoints returns null when no waypoint qualifies, but an empty array when every
		// candidate was rejected for being visible.
		if (spawnPoints == null) {
			return;
		}
		
		foreach (UnityEngine.GameObject spawnPoint in spawnPoints) {
			SpawnPedestrian(spawnPoint);
		}
	}
	
	public virtual void SpawnPedestrian(UnityEngine.GameObject sp) {
		// The bool conversion is false for a null or destroyed object.
		if ((!((bool)sp)) || prefabs.Length == 0) {
			return;
		}
		int ind = UnityEngine.Random.Range(0, prefabs.Length);
		UnityEngine.GameObject prefab = prefabs[ind];
		// The pedestrian is placed 0.25 units above the waypoint and takes its rotation.
		UnityEngine.GameObject pedestrian = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab, sp.transform.position + new UnityEngine.Vector3(0, 0.25f, 0), sp.transform.rotation);
		pedestrians.Push(pedestrian);
	}
	
	public virtual UnityScript.Lang.Array FindSpawnPoints(int count) {
		UnityEngine.GameObject player = ((InGameGUI)UnityEngine.Camera.main.GetComponent(typeof(InGameGUI))).vehicle;
		// The search distance is twice the vehicle speed, clamped to the sphere distance range;
		// with the defaults, speed 30 gives 60 and speed 5 gives 20.
		float dist = ((Vehicle)player.GetComponent(typeof(Vehicle))).currentSpeed * 2;
		if (dist < minSphereDistance) {
			dist = minSphereDistance;
		}
		if (dist > maxSphereDistance) {
			dist = maxSphereDistance;
		}
		UnityEngine.Vector3 searchPoint = player.transform.position + player.transform.forward * dist;
		UnityScript.Lang.Array overlappingSpawnPointCandidates = new UnityScript.Lang.Array();
		UnityEngine.Collider[] colliders = UnityEngine.Physics.OverlapSphere(searchPoint, sphereRadius);
		foreach (UnityEngine.Collider col in colliders) {
			if (col.tag != "CivilianWaypoint") {
				continue;
			}
			float dist2 = UnityEngine.Vector3.Distance(player.transform.position, col.transform.position);
			// The candidate must lie strictly between minPlayerDistance and maxPlayerDistance from
			// the player, so 80 and 200 themselves are rejected.
			if (dist2 <= minPlayerDistance || dist2 >= maxPlayerDistance) {
				continue;
			}
			if ((Waypoint)col.transform.GetComponent(typeof(Waypoint)) != null && !((Waypoint)col.transform.GetComponent(typeof(Waypoint))).noSpawning) {
				overlappingSpawnPointCandidates.Push(col.gameObject);
			}
		}
		if (overlappingSpawnPointCandidates.length == 0) {
			return null;
		}
		else {
			// The shuffle makes the first count accepted candidates a random choice rather than
			// the physics query order.
			randomizeArray(overlappingSpawnPointCandidates);
			int foundCount = 0;
			UnityScript.Lang.Array foundSpawnPoints = new UnityScript.Lang.Array();
			foreach (UnityEngine.GameObject candidate in overlappingSpawnPointCandidates) {
				float distToCandidate = UnityEngine.Vector3.Distance(UnityEngine.Camera.main.transform.position, candidate.transform.position);
				UnityEngine.Plane[] cameraPlanes = UnityEngine.GeometryUtility.CalculateFrustumPlanes(UnityEngine.Camera.main);
				// A candidate outside the view frustum is accepted at once. A visible one is kept
				// only if a ray from the camera, stopping 1 unit short, hits something in between.
				if (UnityEngine.GeometryUtility.TestPlanesAABB(cameraPlanes, candidate.collider.bounds)) {
					UnityEngine.RaycastHit hit = new UnityEngine.RaycastHit();
					UnityEngine.Vector3 direction = (candidate.transform.position - UnityEngine.Camera.main.transform.position).normalized;
					if (!UnityEngine.Physics.Raycast(UnityEngine.Camera.main.transform.position, direction, out hit, distToCandidate - 1)) {
						continue;
					}
				}
				foundSpawnPoints.Push(candidate);
				foundCount++;
				// Fewer than count points can come back when too few candidates pass.
				if (foundCount >= count) {
					break;
				}
			}
			return foundSpawnPoints;
		}
	}
	
	public virtual void RemoveFarPedestrians() {
		int count = 0;
		// i and count always hold the same value.
		for (int i = 0; i < pedestrians.length; i++) {
			UnityEngine.GameObject p = (UnityEngine.GameObject)pedestrians[i];
			if (!((bool)p)) {
				count++;
				continue;
			}
			// Distance is measured from the main camera, not from the player vehicle.
			float dist = UnityEngine.Vector3.Distance(UnityEngine.Camera.main.transform.position, p.transform.position);
			if (dist > despawnDistance) {
				UnityEngine.Object.Destroy((UnityEngine.Object)pedestrians[count]);
				pedestrians.RemoveAt(count);
				// The next entry moves into this slot, so it is checked next.
				count--;
				i--;
			}
			count++;
		}
	}
	
	public virtual void RemoveAll() {
		int count = 0;
		foreach (UnityEngine.GameObject p in pedestrians) {
			UnityEngine.Object.Destroy((UnityEngine.Object)pedestrians[count]);
			count++;
		}
		// The list is replaced after every entry has been handed to Destroy.
		pedestrians = new UnityScript.Lang.Array();
	}
	
	public virtual void RemovePedestrian(UnityEngine.GameObject p) {
		int count = 0;
		for (int i = 0; i < pedestrians.length; i++) {
			UnityEngine.GameObject q = (UnityEngine.GameObject)pedestrians[i];
			if (p == q) {
				UnityEngine.Object.Destroy((UnityEngine.Object)pedestrians[count]);
				pedestrians.RemoveAt(count);
			}
			count++;
		}
	}
	
	public virtual void randomizeArray(UnityScript.Lang.Array arr) {
		for (int i = 0; i < arr.length; i++) {
			// Each slot swaps with a random slot from i to the end, because the int Random.Range
			// excludes its upper bound; for length 3, slot 0 picks from 0 to 2 and slot 2 can only
			// swap with itself.
			swap(arr, i, UnityEngine.Random.Range(i, arr.length));
		}
	}
	
	public virtual void swap(UnityScript.Lang.Array arr, int id1, int id2) {
		object temp = arr[id1];
		arr[id1] = arr[id2];
		arr[id2] = temp;
	}
}
