/*
 * Checks the cab's controls, gears, sounds and cameras, the traffic and pedestrian spawning, and
 * how traffic cars follow their waypoints. Tests build cars, walls and paths through Levels inside
 * Engine.Build, press keys or set velocities, run the engine for a span of time, then read the
 * scripts' fields and the scene. Build hands back the object made inside Engine.Build, so a test
 * can hold a car added mid-scene. Spawned counts the tagged objects named with "(Clone)" after the
 * given name.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DrivingTests : GameTest
{
	static GameObject Player { get { return GameObject.FindGameObjectWithTag("Player"); } }
	/// <summary>
	/// First throws when no AudioSource has a clip of that name, so a missing sound fails the test
	/// at this point.
	/// </summary>
	static AudioSource Source(GameObject car, string clip) { return car.GetComponents<AudioSource>().First(a => a.clip && a.clip.name == clip); }
	/// <summary>
	/// Passes within 0.1 units and reports the actual vector on failure.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 0.1f, actual.ToString()); }
	static int Spawned(string tag, string name) { return GameObject.FindGameObjectsWithTag(tag).Count(g => g.name == name + "(Clone)"); }

	/// <summary>
	/// The lambda writes into the captured local, which carries the builder's result out of
	/// Engine.Build.
	/// </summary>
	static GameObject Build(System.Func<GameObject> builder)
	{
		GameObject go = null;
		Engine.Build(() => go = builder());
		return go;
	}

	[Fact]
	public void KeysAndButtonsDriveTheCarShownOnTheHud()
	{
		// Starting damage of 95 rises to 99 after the truck crash at the end of the test.
		Global.currentCarDamage = 95;
		Begin(2);
		Vehicle car = Player.GetComponent<Vehicle>();
		Input.Press(KeyCode.UpArrow);
		Input.Press(KeyCode.LeftArrow);
		Engine.Run(0.04f);
		Assert.Equal(90, car.rearWheels[0].motorTorque);
		Assert.True(car.frontWheels[0].steerAngle < 0);
		Input.Release(KeyCode.UpArrow);
		Input.Release(KeyCode.LeftArrow);
		Engine.Frame();
		Find("Accel").SendMessage("OnPress", true);
		Find("TurnRight").SendMessage("OnPress", true);
		Engine.Frame();
		// The on-screen Accel button gives a throttle of 1.5, while the arrow key gives 90 torque
		// on the rear wheels.
		Assert.Equal(1.5f, car.throttle);
		Assert.Equal(1, car.steer);
		Find("Accel").SendMessage("OnPress", false);
		Find("TurnRight").SendMessage("OnPress", false);
		Find("Decel").SendMessage("OnPress", true);
		car.rigidbody.velocity = new Vector3(0, 0, 20);
		Engine.Run(1);
		Assert.Equal(-3, car.throttle);
		// 20 m/s is about 44.7 mph, shown rounded as 45.
		Assert.Equal("45\tMPH", Find<UILabel>("SpeedLbl").text);
		Assert.Equal("01:58", Find<UILabel>("TimeLabel").text);
		Input.Press(KeyCode.DownArrow);
		Engine.Run(0.04f);
		Assert.True(car.braking);
		Assert.True(Player.transform.FindChild("BrakeLight").renderer.enabled);
		Input.Release(KeyCode.DownArrow);
		car.rigidbody.velocity = new Vector3(0, 0, 0.2f);
		Engine.Run(0.1f);
		Find("Decel").SendMessage("OnPress", false);
		Engine.Run(0.1f);
		Assert.True(car.throttle == 0 && car.steer == 0 && !car.braking);
		Find("Accel").SendMessage("OnPress", true);
		Engine.Run(0.1f);
		Find("Accel").SendMessage("OnPress", false);
		Assert.True(car.rearWheels[0].motorTorque > 0);
		car.rigidbody.velocity = Vector3.zero;
		Vector3 at = Player.transform.position;
		Engine.Build(() => Levels.Pedestrian("Walker", null, at.x, at.z + 1)); // a character controller sends no collision
		Engine.Run(0.1f);
		Assert.DoesNotContain(Player.GetComponents<AudioSource>(), a => a.lastPlayed && a.lastPlayed.name == "crash");
		// The truck starts 6 ahead and moves at -10 along z. In 0.5 s it closes 5 units and
		// reaches the cab, so the crash sound plays and damage goes from 95 to 99.
		Engine.Build(() => Levels.Add<Rigidbody>(Levels.Box(Levels.Obj("Truck", null, at.x, 0, at.z + 6), 2, 2, 2, false).gameObject).velocity = new Vector3(0, 0, -10));
		Engine.Run(0.5f);
		Assert.Equal(99, Player.GetComponent<PlayerControls>().damagePercentage);
		Assert.Equal("Damage: 99", Find<UILabel>("DamageLbl").text);
		Assert.Contains(Player.GetComponents<AudioSource>(), a => a.lastPlayed && a.lastPlayed.name == "crash");
	}

	/// <summary>
	/// Rows give a z speed in m/s, the key held together with RightArrow, and the expected gear,
	/// front steer angle, and rear motor and brake torque. The steer angle narrows with speed: 35.2
	/// at 4, 28 at 10, 25 at 12.5 and 4 at 30. Space brakes at 187.5, which is 1.25 times the 150
	/// of DownArrow against the travel.
	/// </summary>
	[Theory]
	[InlineData(12.5f, KeyCode.UpArrow, 3, 25, 90, 0)] // 45 km/h: gears at 15, 28.1, 39.6, 49.7...
	[InlineData(30, KeyCode.UpArrow, 7, 4, 0, 0)] // over maxSpeed: no torque
	[InlineData(-4, KeyCode.DownArrow, 0, 35.2f, -90, 0)]
	[InlineData(-10, KeyCode.DownArrow, 2, 28, 0, 0)] // over maxReverseSpeed
	[InlineData(12.5f, KeyCode.DownArrow, 3, 25, 0, 150)] // against the travel: brakes
	[InlineData(12.5f, KeyCode.Space, 3, 25, 0, 187.5f)]
	public void GearSteeringAndTorqueFollowSpeed(float speed, KeyCode key, int gear, float steer, float motor, float brake)
	{
		Vehicle car = Build(() => Levels.Car("Car", "Player", 0, 0)).GetComponent<Vehicle>();
		car.rigidbody.velocity = new Vector3(0, 0, speed);
		Input.Press(key);
		Input.Press(KeyCode.RightArrow);
		Engine.Run(10);
		Assert.Equal(gear, car.currentGear);
		Assert.Equal(steer, car.frontWheels[0].steerAngle, 2);
		Assert.Equal(motor, car.rearWheels[0].motorTorque);
		Assert.Equal(brake, car.rearWheels[0].brakeTorque);
		Assert.Equal(speed < 0, car.reverse);
	}

	[Fact]
	public void EngineSoundFollowsGearAndThrottleWithReverseBeepAndHorn()
	{
		Begin();
		GameObject car = Player;
		AudioSource idle = Source(car, "idle"), engine = Source(car, "engine"), horn = Source(car, "horn"), beep = Source(car, "reverse");
		Engine.Frame();
		Assert.True(idle.isPlaying);
		Assert.False(engine.isPlaying);
		Assert.InRange(idle.pitch, 0.95f, 1.05f);
		car.rigidbody.velocity = new Vector3(0, 0, 6);
		Input.Press(KeyCode.UpArrow);
		Input.Press(KeyCode.H);
		Engine.Run(2);
		// At 6 m/s with throttle, after 2 s the engine source is loud, pitched between 1.2 and
		// 1.31, and idle has faded below 0.4.
		Assert.InRange(engine.pitch, 1.2f, 1.31f);
		Assert.True(engine.isPlaying && engine.volume > 0.9f && idle.volume < 0.4f);
		Assert.True(horn.isPlaying);
		Assert.False(beep.isPlaying);
		Input.Release(KeyCode.UpArrow);
		Input.Release(KeyCode.H);
		// Rolling back at -3 m/s starts the reverse beep. Releasing H stops the horn.
		car.rigidbody.velocity = new Vector3(0, 0, -3);
		Engine.Frame();
		Assert.True(beep.isPlaying);
		Assert.False(horn.isPlaying);
	}

	[Fact]
	public void CamerasFollowFromBehindLookBackAndKeepOffWalls()
	{
		Begin();
		Transform cam = Find("Camera_Player").transform;
		Transform follow = Build(() =>
		{
			SmoothFollow f = Levels.Add<SmoothFollow>(Levels.Obj("Follow"));
			f.target = Player.transform;
			return f.gameObject;
		}).transform;
		// Behind the cab at the origin facing +z, the camera sits 20 back and 11.5 up. After a
		// 90-degree turn it swings there over about 3 s rather than at once.
		Near(new Vector3(0, 11.5f, -20), cam.position);
		Drive(0, 0, 90);
		Assert.InRange(cam.position.x, -5, -0.5f);
		Engine.Run(3);
		Near(new Vector3(-20, 11.5f, 0), cam.position);
		Near(new Vector3(-10, 5, 0), follow.position);
		// CameraButton looks back, putting the camera 20 ahead of the cab instead.
		Click("CameraButton");
		Engine.Run(3);
		Near(new Vector3(20, 11.5f, 0), cam.position);
		// A wall just short of the raised spot, farther than distance along the ray.
		Engine.Build(() => Levels.Box(Levels.Obj("Wall", null, 19.5f, 0, 0), 2, 40, 10, false));
		Engine.Frame();
		// Both expected spots lie on the line from (0, 1.5, 0) to (20, 11.5, 0), cut at the walls'
		// near faces, x 18.5 and 9.
		Near(new Vector3(18.5f, 10.75f, 0), cam.position);
		Engine.Build(() => Levels.Box(Levels.Obj("Wall", null, 10, 0, 0), 2, 40, 10, false));
		Engine.Frame();
		Near(new Vector3(9, 6, 0), cam.position);
	}

	/// <summary>
	/// A wall 20 wide, 40 high and 2 deep at (10, 0, 100) spans x 0 to 20 across z 99 to 101.
	/// </summary>
	static void Wall() { Engine.Build(() => Levels.Box(Levels.Obj("Wall", null, 10, 0, 100), 20, 40, 2, false)); }

	[Fact]
	public void TrafficSpawnsOutOfSightAheadAFewAtATimeAndRemovesFarCars()
	{
		Begin();
		Wall();
		Drive(0, 10);
		Engine.Run(3.1f);
		// Two AI cars after 3.1 s and still two after 6.2 s. Each car sits at height 0.25.
		Assert.Equal(2, Spawned("AI", "AI Car"));
		Engine.Run(3.1f);
		Assert.Equal(2, Spawned("AI", "AI Car"));
		Assert.All(GameObject.FindGameObjectsWithTag("AI"), car => Assert.Equal(0.25f, car.transform.position.y, 2));
		Drive(0, 500);
		Engine.Run(3.1f); // one pass of the far-car check removes both
		Assert.Equal(0, Spawned("AI", "AI Car"));
	}

	[Fact]
	public void TrafficKeepsComingWhereTheCabGoes()
	{
		Begin();
		VehicleManager manager = Find<VehicleManager>("VehicleManager");
		Engine.Run(20);
		// A destroyed car converts to false, so this fails if the manager still lists a removed
		// car.
		foreach (object car in manager.GetAllVehicles()) Assert.True((GameObject)car);
		Drive(0, 0, 90);
		Engine.Run(5);
		Assert.NotEqual(0, Spawned("AI", "AI Car"));
	}

	/// <summary>
	/// Rows say whether the wall is built, and the cab's z and heading. Each row gives the AI car
	/// count after 3.1 s.
	/// </summary>
	[Theory]
	[InlineData(false, -40, 0, 0)] // in plain view
	[InlineData(true, -25, 0, 1)] // z 180 beyond 200
	[InlineData(true, 80, 0, 1)] // z 150 nearer than 80
	[InlineData(true, 10, 180, 0)] // behind; z -150 ahead but in view
	public void SpawnPointsAreInTheBandAheadEmptyAndOutOfSight(bool wall, float z, float turn, int spawned)
	{
		Begin();
		if (wall) Wall();
		Drive(0, z, turn);
		Engine.Run(3.1f);
		Assert.Equal(spawned, Spawned("AI", "AI Car"));
	}

	[Fact]
	public void ManagerCallsRegisterFindAndRemoveCars()
	{
		Load(1);
		VehicleManager manager = Find<VehicleManager>("VehicleManager");
		int before = manager.GetAllVehicles().length;
		// The car is destroyed at once, so it may stay listed ahead of the others while range
		// removal runs.
		Object.Destroy(Build(() => Levels.Car("Dead", "AI", -100, 40)));
		GameObject a = Build(() => Levels.Car("A", "AI", -100, 0)), b = Build(() => Levels.Car("B", "AI", -100, 20));
		Engine.Frame();
		manager.RegisterVehicle(a);
		manager.GetAllVehicles().RemoveAt(0);
		Assert.Equal(before + 3, manager.GetAllVehicles().length);
		// VehicleWaypoint1 is expected as the nearest waypoint to (9, 0, 240).
		Assert.Equal("VehicleWaypoint1", manager.FindNearestWaypoint(new Vector3(9, 0, 240)).name);
		// A destroyed car listed before them does not shift which car is removed.
		manager.RemoveVehiclesInRange(new Vector3(-100, 0, 18), 5);
		Engine.Frame();
		Assert.True(a);
		Assert.False(b);
		// Two cars in range next to each other in the list both go.
		GameObject c = Build(() => Levels.Car("C", "AI", -100, 60)), d = Build(() => Levels.Car("D", "AI", -100, 62));
		Engine.Frame();
		manager.RemoveVehiclesInRange(new Vector3(-100, 0, 61), 5);
		Engine.Frame();
		// Uses the implicit bool conversion, so this holds only when both cars are destroyed.
		Assert.False(c || d);
		manager.RemoveVehicle(a);
		Engine.Frame();
		Assert.False(a);
		Assert.Equal(before + 1, manager.GetAllVehicles().length);
		manager.RemoveAll();
		Engine.Frame();
		Assert.Equal(0, manager.GetAllVehicles().length);
		Assert.Empty(GameObject.FindGameObjectsWithTag("AI"));
	}

	[Fact]
	public void TrafficCarDrivesToItsWaypointStopsWhenBlockedOrAtRedAndLeavesAtTheEnd()
	{
		Begin();
		// The traffic car starts at (10, 100), steering for VehicleWaypoint1 at full throttle.
		VehicleAI ai = Build(() => Levels.Car("AI", "AI", 10, 100)).GetComponent<VehicleAI>();
		Vehicle car = ai.GetComponent<Vehicle>();
		Engine.Run(0.3f);
		Assert.Equal("VehicleWaypoint1", ai.waypoint.name);
		Assert.True(car.throttle == 1 && !car.braking);
		// The cab 10 ahead on the path puts the car in PathBlocked, braking with no throttle.
		Drive(10, 110);
		Engine.Run(0.3f);
		Assert.Equal(enumVehicleAIStatus.PathBlocked, ai.status);
		Assert.True(car.throttle == 0 && car.braking);
		Drive(0, 0);
		TrafficLight light = Find<TrafficLight>("TrafficLight");
		ai.SetTrafficLight(light);
		Engine.Run(0.3f);
		Assert.Equal(enumVehicleAIStatus.AtRedLight, ai.status);
		Assert.True(car.braking);
		light.SetStatus((int)enumTrafficLightStatus.Green);
		Engine.Frame();
		Assert.True(car.throttle == 1 && !car.braking);
		// Placing the car at z 247 makes it move on to VehicleWaypoint2 in one frame.
		ai.transform.position = new Vector3(10, 0, 247);
		Engine.Frame();
		Assert.Equal("VehicleWaypoint2", ai.waypoint.name);
		// A one-point path gives a waypoint with nothing after it. The car reaches it 1 unit away
		// and is destroyed within 0.1 s.
		ai.waypoint = Build(() => Levels.Path("End", false, new Vector3(10, 0, 248))[0]);
		Engine.Run(0.1f);
		Assert.False(ai);
	}

	/// <summary>
	/// Rows place another car, or the cab when ai is false, at (x, z) from the traffic car at (10,
	/// at), turned by turn degrees and moving along its own forward at speed. Rows say whether the
	/// path is blocked.
	/// </summary>
	[Theory]
	[InlineData(0, 10, 0, 5, false, false)] // followed at 90% of its speed
	[InlineData(0, 10, 180, 5, false, true)] // oncoming
	[InlineData(0, -10, 0, 0, false, false)]
	[InlineData(0, 25, 0, 0, false, false)] // out of range
	[InlineData(4, 10, 0, 0, true, false)] // clearance: its width when aligned
	[InlineData(4, 10, 90, 0, true, true)] // its length when side-on
	[InlineData(0, 10, 0, 5, true, false)] // still followed after the cab beside the path
	[InlineData(5, 7, 90, 0, true, true, 240)] // beside a short leg, 5 from it
	public void PathIsBlockedByCarsStoppedOrComingOnIt(float x, float z, float turn, float speed, bool ai, bool blocked, float at = 100)
	{
		Begin();
		VehicleAI car = Build(() => Levels.Car("AI", "AI", 10, at)).GetComponent<VehicleAI>();
		GameObject other = ai ? Build(() => Levels.Car("Other", "AI", 0, 0)) : Player;
		// Beside another car, the cab waits off the path, after that car in the manager's list.
		if (ai) Player.transform.position = new Vector3(16, 0, at);
		other.transform.position = new Vector3(10 + x, 0, at + z);
		other.transform.rotation = Quaternion.Euler(0, turn, 0);
		// Velocity follows the car's own forward, so a car turned 180 comes toward the traffic
		// car.
		other.rigidbody.velocity = other.transform.forward * speed;
		Engine.Run(0.3f);
		Assert.Equal(blocked ? enumVehicleAIStatus.PathBlocked : enumVehicleAIStatus.Moving, car.status);
		// A car ahead that is moving but not blocking is expected to set maxSpeed to about 16.2.
		if (speed > 0 && !blocked) Assert.Equal(16.2f, car.maxSpeed, 1);
	}

	[Fact]
	public void PathCheckSkipsAMissingNextLinkAndKeepsTheLegsHeading()
	{
		Begin();
		VehicleAI car = Build(() => Levels.Car("AI", "AI", 10, 100)).GetComponent<VehicleAI>();
		GameObject[] corner = null;
		Engine.Build(() => corner = Levels.Path("Corner", false, new Vector3(10, 0, 115), new Vector3(20, 0, 115)));
		car.waypoint = corner[0];
		// The null first link must be passed over in favour of the second.
		corner[0].GetComponent<Waypoint>().nextWaypoints = new[] { null, corner[1] };
		// The first car is checked against the leg round the corner, the second, aligned 3 beside
		// this leg, clears it by its width.
		Build(() => Levels.Car("Across", "AI", 3, 108));
		Build(() => Levels.Car("Beside", "AI", 13, 108));
		Engine.Run(0.3f);
		Assert.Equal(enumVehicleAIStatus.Moving, car.status);
	}

	/// <summary>
	/// Rows turn the car at (10, 100) by turn degrees, give it speed along z, and read its
	/// throttle, steer and brake after 0.3 s.
	/// </summary>
	[Theory]
	[InlineData(20, 0, 1, -0.34f, false)]
	[InlineData(90, 0, -1, 1, false)] // beyond the steer ratio: backs up
	[InlineData(0, 9.3f, 0, 0, false)] // over maxSpeed (30 +-10%): coasts
	[InlineData(0, 12, 0, 0, true)] // over 125% of it: brakes
	[InlineData(0, -5, 1, 0, true)] // rolling back: brakes first
	public void TrafficCarSteersAndThrottlesTowardsItsWaypoint(float turn, float speed, float throttle, float steer, bool brake)
	{
		Begin();
		Vehicle car = Build(() => Levels.Car("AI", "AI", 10, 100)).GetComponent<Vehicle>();
		car.transform.rotation = Quaternion.Euler(0, turn, 0);
		car.rigidbody.velocity = new Vector3(0, 0, speed);
		Engine.Run(0.3f);
		Assert.Equal(throttle, car.throttle);
		Assert.Equal(steer, car.steer, 2);
		Assert.Equal(brake, car.braking);
	}

	[Fact]
	public void PedestriansSpawnAheadWalkAndGoWhenFarWhileAPassengerHailsTheCab()
	{
		Begin(2);
		// The waiting passenger plays "heytaxi" from the start.
		Assert.True(Find("Passenger").animation.IsPlaying("heytaxi"));
		Click("CameraButton");
		Engine.Run(10.1f);
		PedestrianAI[] walkers = GameObject.FindGameObjectsWithTag("Pedestrian").Where(g => g.name == "Pedestrian(Clone)").Select(g => g.GetComponent<PedestrianAI>()).ToArray();
		Assert.Equal(2, walkers.Length);
		Vector3 from = walkers[0].transform.position;
		Engine.Run(2);
		// 2.2 units in 2 s is a walking speed of about 1.1 per second.
		Assert.Equal(2.2f, Vector3.Distance(from, walkers[0].transform.position), 1);
		Assert.True(walkers[0].isMoving && walkers[0].animation.IsPlaying("walk"));
		Drive(0, -400);
		Engine.Run(10); // one pass of the far check removes both
		Assert.Equal(0, Spawned("Pedestrian", "Pedestrian"));
		Assert.True(Find("Passenger"));
	}

	/// <summary>
	/// lookBack clicks CameraButton. closed sets noSpawning on CivilianWaypoint1. The cab's speed
	/// is set only for the last 0.4 s of the 10.2 s run.
	/// </summary>
	[Theory]
	[InlineData(false, 0, 0, 0, false, 0)] // in plain view
	[InlineData(true, 0, 0, 0, true, 1)] // noSpawning
	[InlineData(true, 0, 180, 0, false, 0)]
	[InlineData(true, -70, 0, 0, false, 1)] // sphere 20 ahead reaches z 40 only
	[InlineData(true, -10, 0, 0, false, 1)]
	[InlineData(true, -10, 0, 14, false, 3)] // at speed the sphere moves 100 ahead
	public void PedestriansSpawnAtCivilianWaypointsAheadInTheBandOutOfSight(bool lookBack, float z, float turn, float speed, bool closed, int spawned)
	{
		Begin();
		if (lookBack) Click("CameraButton");
		Find("CivilianWaypoint1").GetComponent<Waypoint>().noSpawning = closed;
		Drive(0, z, turn);
		Engine.Run(9.8f);
		Player.rigidbody.velocity = Player.transform.forward * speed;
		Engine.Run(0.4f);
		Assert.Equal(spawned, Spawned("Pedestrian", "Pedestrian"));
	}

	[Fact]
	public void PedestrianWalksWaypointToWaypointAndTurnsBackAtDeadEnds()
	{
		GameObject[] path = null;
		PedestrianAI walker = null;
		// Three waypoints 4 apart along z, each with range 1, and a walker starting on the middle
		// one.
		Engine.Build(() =>
		{
			path = Levels.Path("CivilianWaypoint", false, new Vector3(0, 0, 0), new Vector3(0, 0, 4), new Vector3(0, 0, 8));
			foreach (GameObject wp in path) wp.GetComponent<Waypoint>().range = 1;
			walker = Levels.Pedestrian("Walker", null, 0, 4).GetComponent<PedestrianAI>();
		});
		Engine.Run(0.1f);
		// Whichever end the walker first heads for, other is the opposite end, reached after the
		// walker comes back through the middle.
		Transform end = walker.target, other = end == path[0].transform ? path[2].transform : path[0].transform;
		Assert.NotSame(path[1].transform, end);
		Engine.Run(3.5f);
		Assert.Same(path[1].transform, walker.target);
		Engine.Run(3);
		Assert.Same(other, walker.target);
		// Still getting closer to that end 0.5 s later shows the walker keeps on toward it.
		float away = Vector3.Distance(other.position, walker.transform.position);
		Engine.Run(0.5f);
		Assert.True(Vector3.Distance(other.position, walker.transform.position) < away);
	}
}
