/*
 * Builds each level's objects in code and fills the scripts' public fields as a scene would.
 * Register files the three builders under their level numbers, and each builder creates objects
 * through the small helpers Obj, Add, Box and Area. City is the largest: it builds the camera with
 * the in-game GUI, the UI panels, the player's cab, the minimap, three missions, traffic,
 * pedestrians and scenery, in that order. Textures, clips and skins are blank and carry only names
 * and sizes. Object names matter, because Program's commands find objects by name.
 */
using System;
using UnityEngine;

/// <summary>
/// The host's builders of the game's three levels: the objects each level holds, with blank
/// placeholder art, as the engine would load them from the scenes.
/// </summary>
public static class Levels
{
	public static void Register()
	{
		// The index is the level number: Program loads level 0 first, so the main menu is the
		// first level built.
		Engine.Levels[0] = MainMenu;
		Engine.Levels[1] = City;
		Engine.Levels[2] = LanguageChoice;
	}

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent. Without a
	/// parent they are world coordinates.
	/// </summary>
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
	{
		GameObject go = new GameObject(name) { tag = tag };
		if (parent) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }
	/// <summary>
	/// Textures default to 64 by 64 and hold no pixels of their own. Only the name and size tell
	/// them apart.
	/// </summary>
	public static Texture2D Tex(string name, int w = 64, int h = 64) { return new Texture2D(w, h) { name = name }; }
	public static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	public static GUISkin Skin()
	{
		GUISkin skin = new GUISkin { name = "Skin" };
		// Ten custom styles, given by name only.
		skin.customStyles = new GUIStyle[] { "LevelNotCompleted", "Level0Stars", "Level1Star", "Level2Stars", "Level3Stars", "LevelLocked", "TooltipBox", "TooltipText", "Subheader", "Header" };
		return skin;
	}

	/// <summary>
	/// Makes a child object called name that holds the single component T, and returns that
	/// component.
	/// </summary>
	public static T Label<T>(string name, GameObject parent) where T : Component { return Add<T>(Obj(name, parent)); }

	public static BoxCollider Box(GameObject go, float x, float y, float z, bool trigger)
	{
		BoxCollider box = Add<BoxCollider>(go);
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
		return box;
	}

	/// <summary>
	/// The trigger box is size by 4 by size and centred 2 above the object's base, so it spans 0 to
	/// 4 in height. With the default size of 10 at x 0, z 50 it covers x -5 to 5 and z 45 to 55,
	/// relative to the parent.
	/// </summary>
	public static TriggerArea Area(string name, GameObject parent, float x, float z, float size = 10)
	{
		GameObject go = Obj(name, parent, x, 2, z);
		Box(go, size, 4, size, true);
		return Add<TriggerArea>(go);
	}

	/// <summary>
	/// The camera carries the menu script c and its blank art. The Level Select Panel is placed at
	/// x 5000, well away from the Main Menu Panel at x 0. It holds twelve level buttons, each with
	/// a sprite set to "button" and a MainMenuHandler, plus a Back Button.
	/// </summary>
	public static void MainMenu()
	{
		GameObject cam = Obj("Main Camera", tag: "MainCamera");
		Add<Camera>(cam);
		c menu = Add<c>(cam);
		menu.newSkin = Skin();
		menu.clickSound = Clip("click");
		menu.loadingBackground = Tex("loading_bg", 512, 128);
		menu.subMenuBackground = Tex("submenu_bg", 512, 256);
		menu.fadeOutTexture = Tex("fade");
		Add<Global>(Obj("Global"));
		Add<IAS>(Obj("IAS"));
		GameObject main = Obj("Main Menu Panel");
		menu.uiAdTexture = Label<UITexture>("Banner Texture", main);
		foreach (string name in new[] { "Play Button", "Banner Button", "WalkthroughBut", "PlayMoreBut" })
			Add<MainMenuHandler>(Obj(name, main));
		GameObject select = Obj("Level Select Panel", x: 5000);
		for (int i = 1; i <= 12; i++)
		{
			GameObject button = Obj("LevelButton" + i, select);
			Add<UISprite>(button).spriteName = "button";
			Add<MainMenuHandler>(button);
		}
		Add<MainMenuHandler>(Obj("Back Button", select));
	}

	/// <summary>
	/// The loading screen is built with its text and script and then deactivated, so it stays
	/// hidden until something turns it on.
	/// </summary>
	public static void LanguageChoice()
	{
		LangGIU lang = Add<LangGIU>(Obj("LangGIU"));
		lang.start = 0;
		lang.mySkin = Skin();
		lang.loadingScreen = Obj("Loading Screen");
		Add<GUIText>(lang.loadingScreen);
		Add<loadscript>(lang.loadingScreen);
		lang.loadingScreen.SetActive(false);
		GameObject background = Obj("Background");
		Add<GUITexture>(background).texture = Tex("menu_bg");
		Add<menu_bg_resize>(background);
	}

	public static void City()
	{
		GameObject cam = Obj("Camera_Player", tag: "MainCamera");
		Add<Camera>(cam);
		Add<AudioSource>(cam).clip = Clip("music");
		InGameGUI gui = Add<InGameGUI>(cam);
		Add<VehicleCamera>(cam);
		gui.newSkin = Skin();
		gui.loadingTexture = Tex("loading");
		gui.menuBackground128 = Tex("menu_bg_128", 128, 128);
		gui.progressBarFull = Tex("progress_full", 512, 32);
		gui.progressBarText = Tex("progress_text", 256, 32);
		gui.defaultAdTexture = Tex("default_ad");
		gui.clickSound = Clip("click");
		gui.checkpointSound = Clip("checkpoint");
		gui.objCompletedSound = Clip("objective_completed");
		gui.objFailedSound = Clip("objective_failed");
		Add<IAS>(Obj("IAS"));
		Add<Analytics>(Obj("Analytics"));
		Add<MeshRenderer>(Obj("Arrow"));
		// The cab stands before the touch buttons, so their Update writes after PlayerControls'.
		GameObject player = Car("Player", "Player", 0, 0);
		Panels(gui);
		// The minimap camera sits 200 units up and is turned 90 degrees about x to look straight
		// down.
		Minimap minimap = Add<Minimap>(Obj("Minimap Camera", y: 200));
		minimap.transform.rotation = Quaternion.Euler(90, 0, 0);
		Add<Camera>(minimap.gameObject);
		// Three 16-pixel icons in the order green, red, flag, which matches Minimap's default
		// iconSize of 16.
		minimap.icons = new[] { Tex("minimap_green", 16, 16), Tex("minimap_red", 16, 16), Tex("minimap_flag", 16, 16) };
		Missions();
		Traffic(player);
		Pedestrians();
		Scenery();
	}

	/// <summary>
	/// Each name in buttons becomes a child of the panel that holds an InGameButtons script.
	/// </summary>
	static GameObject Panel(string name, GameObject root, params string[] buttons)
	{
		GameObject panel = Obj(name, root);
		foreach (string button in buttons) Add<InGameButtons>(Obj(button, panel));
		return panel;
	}

	/// <summary>
	/// Each panel is stored in its InGameGUI field under one UI Root. Every star sprite starts as
	/// "star_empty".
	/// </summary>
	static void Panels(InGameGUI gui)
	{
		GameObject root = Obj("UI Root");
		gui.objectivePanel = Panel("Objective Panel", root);
		Label<UILabel>("ObjectiveLabel", gui.objectivePanel);
		gui.missionPanel = Panel("Mission Panel", root);
		foreach (string name in new[] { "MissionHeader", "MissionBody", "Personal Best", "Record To Beat" }) Label<UILabel>(name, gui.missionPanel);
		foreach (string name in new[] { "PB1", "PB2", "PB3", "RTB1", "RTB2", "RTB3" }) Label<UISprite>(name, gui.missionPanel).spriteName = "star_empty";
		Add<InGameHandler>(Obj("MissionContinue", gui.missionPanel));
		gui.gameGUIPanel = Panel("Game GUI Panel", root, "MenuBut", "CameraButton", "Accel", "Decel", "TurnLeft", "TurnRight");
		Label<UILabel>("DamageLbl", gui.gameGUIPanel);
		Label<UILabel>("SpeedLbl", gui.gameGUIPanel);
		gui.timePanel = Panel("Time Panel", root);
		Label<UILabel>("TimeLabel", gui.timePanel);
		gui.taskFailedPanel = Panel("Task Failed Panel", root, "RestartLevelBut");
		Label<UILabel>("FailureMessage", gui.taskFailedPanel);
		gui.levelCompleteNewPanel = Panel("Level Complete New Panel", root, "NextObjectiveBut", "CompReplayButton", "MainMenuBut");
		foreach (string name in new[] { "LC1", "LC2", "LC3" }) Label<UISprite>(name, gui.levelCompleteNewPanel).spriteName = "star_empty";
		Label<UILabel>("New Best Time", gui.levelCompleteNewPanel);
		gui.levelCompleteNoNewPanel = Panel("Level Complete No New Panel", root, "ContinueButton");
		Label<UILabel>("Current Time", gui.levelCompleteNoNewPanel);
		Label<UILabel>("LC Personal Best", gui.levelCompleteNoNewPanel);
		gui.objectiveCompletePanel = Panel("Objective Complete Panel", root);
		gui.stopPanel = Panel("Stop Panel", root);
		gui.checkpointPanel = Panel("Checkpoint Panel", root);
		gui.pauseMenuPanel = Panel("Pause Menu Panel", root, "BackToGame", "PauseMainMenuBut", "PlayMoreBut");
		gui.gameCompletePanel = Panel("Game Complete Panel", root);
	}

	/// <summary>A car: the player's (tag Player, driven by PlayerControls) or an AI car's.</summary>
	public static GameObject Car(string name, string tag, float x, float z)
	{
		// The root object carries the Rigidbody and the tag. TriggerArea counts an AI car by the
		// tag on its attached Rigidbody.
		GameObject car = Obj(name, x: x, z: z, tag: tag);
		Add<Rigidbody>(car);
		Vehicle vehicle = Add<Vehicle>(car);
		GameObject light = Obj("BrakeLight", car, 0, 0.5f, -2.2f);
		Add<MeshRenderer>(light).enabled = false;
		Add<VehicleLights>(car).brakelights = new[] { light };
		WheelCollider[] wheels = new WheelCollider[4];
		// Even indices sit on the left at x -0.8 and odd ones on the right at x 0.8. Indices 0 and
		// 1 sit at the front at z 1.4, and indices 2 and 3 at the rear at z -1.4. So wheel 3 is
		// the right rear wheel.
		for (int i = 0; i < 4; i++) wheels[i] = Add<WheelCollider>(Obj("Wheel" + i, car, i % 2 == 0 ? -0.8f : 0.8f, 0, i < 2 ? 1.4f : -1.4f));
		vehicle.frontWheels = new[] { wheels[0], wheels[1] };
		vehicle.rearWheels = new[] { wheels[2], wheels[3] };
		if (tag == "AI")
		{
			// On an AI car the collider sits on the root, and its beacon gets empty light groups
			// rather than null ones.
			Box(car, 2, 1.5f, 4.5f, false);
			Add<VehicleAI>(car);
			VehicleBeacon beacon = Add<VehicleBeacon>(car);
			beacon.lightGroup1 = beacon.lightGroup2 = new GameObject[0];
			return car;
		}
		// The player's collider goes on a child called Body, because TriggerArea only treats a
		// collider as the player's when its parent is tagged Player.
		Box(Obj("Body", car), 2, 1.5f, 4.5f, false);
		Obj("CameraTarget", car, 0, 1.5f, 0);
		Add<PlayerControls>(car);
		// Passengers step out 2 units to the car's side, at PassengerPoint.
		Add<Passengers>(car).passengerAnimStartPoint = Obj("PassengerPoint", car, 2, 0, 0).transform;
		SoundController sound = Add<SoundController>(car);
		sound.idle = Clip("idle");
		sound.engine = Clip("engine");
		sound.gear = Clip("gear");
		sound.airBreak = Clip("airbreak");
		sound.reverse = Clip("reverse");
		sound.horn = Clip("horn");
		sound.cabDoorOpenClose = Clip("door");
		sound.collisionSounds = new[] { Clip("crash") };
		return car;
	}

	static GameObject Checkpoint(checkpointType type, float x, float z, float turn = 0)
	{
		// The trigger box is 10 by 4 by 10 and centred at the base, unlike Area, which raises its
		// box by 2.
		GameObject go = Obj(type + " Checkpoint", null, x, 0, z);
		Box(go, 10, 4, 10, true);
		Add<TriggerArea>(go);
		Checkpoint cp = Add<Checkpoint>(go);
		cp.type = type;
		cp.progressDuration = 3;
		Add<MeshRenderer>(Obj("Marker", go)).enabled = false;
		cp.groundMarker = Obj("Ground", go);
		// This relies on the order of checkpointType: only the types at or after PassengerPickup
		// get a target marker turned by turn degrees about y.
		if (type >= checkpointType.PassengerPickup)
		{
			cp.targetPositionMarker = Obj("Target", go);
			cp.targetPositionMarker.transform.rotation = Quaternion.Euler(0, turn, 0);
		}
		return go;
	}

	static MissionController Mission(int id, GameObject levelController)
	{
		MissionController mission = Add<MissionController>(Obj("Mission " + id, levelController));
		mission.missionID = id;
		// The text fields are keys made from the id: mission 2 gives "M2_HEADER" and "M2_BODY".
		mission.startMessageHeader = "M" + id + "_HEADER";
		mission.startMessageBody = "M" + id + "_BODY";
		return mission;
	}

	static Objective Objective(MissionController mission, string text, params GameObject[] checkpoints)
	{
		Objective objective = Add<Objective>(Obj(text, mission.gameObject));
		objective.objectiveText = text;
		objective.objectList = checkpoints;
		// Checkpoints are built without a parent and are moved under the objective here.
		foreach (GameObject cp in checkpoints) cp.transform.parent = objective.transform;
		return objective;
	}

	/// <summary>
	/// Mission 1 has two objectives, the first with a plain checkpoint and a progress-bar
	/// checkpoint, the second with a parking spot turned 90 degrees. Mission 2 is a single timed
	/// trip from the pickup to the drop-off. Mission 3 has one checkpoint.
	/// </summary>
	static void Missions()
	{
		GameObject controller = Obj("LevelController");
		LevelController level = Add<LevelController>(controller);
		level.roadSideCollisions = new GameObject[0];
		MissionController one = Mission(1, controller), two = Mission(2, controller), three = Mission(3, controller);
		level.missionObjects = new[] { one.gameObject, two.gameObject, three.gameObject };
		one.objectives = new[] {
			Objective(one, "M1_OBJ1", Checkpoint(checkpointType.Normal, 0, 50), Checkpoint(checkpointType.NormalWithProgressbar, 0, 100)),
			Objective(one, "M1_OBJ2", Checkpoint(checkpointType.PrecisionParking, 20, 120, 90)) };
		GameObject pickup = Checkpoint(checkpointType.PassengerPickup, -30, 60);
		Checkpoint pickupCheckpoint = pickup.GetComponent<Checkpoint>();
		// The passenger waits on the side of the cab's passenger point and is no street walker.
		pickupCheckpoint.passenger = Pedestrian("Passenger", pickup, 3, 0);
		pickupCheckpoint.passenger.tag = "Untagged";
		pickupCheckpoint.passenger.GetComponent<PedestrianAI>().waitingForCab = true;
		Objective trip = Objective(two, "M2_OBJ1", pickup, Checkpoint(checkpointType.PassengerDropOff, -30, 160));
		trip.hasTimeLimit = true;
		// The trip's time limit is 120.
		trip.timeLimit = 120;
		two.objectives = new[] { trip };
		three.objectives = new[] { Objective(three, "M3_OBJ1", Checkpoint(checkpointType.Normal, 0, 200)) };
	}

	public static GameObject Pedestrian(string name, GameObject parent, float x, float z)
	{
		// Walkers are tagged Pedestrian. Their Animation holds empty clips named "walk" and
		// "heytaxi".
		GameObject walker = Obj(name, parent, x, 0, z, "Pedestrian");
		Add<CharacterController>(walker);
		Animation animation = Add<Animation>(walker);
		animation.AddClip(new AnimationClip(), "walk");
		animation.AddClip(new AnimationClip(), "heytaxi");
		Add<PedestrianAI>(walker);
		return walker;
	}

	/// <summary>Waypoints at the given points, each linked to the next (in a loop when asked).</summary>
	public static GameObject[] Path(string tag, bool loop, params Vector3[] points)
	{
		GameObject[] wps = new GameObject[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			wps[i] = Obj(tag + i, null, points[i].x, points[i].y, points[i].z, tag);
			Add<Waypoint>(wps[i]);
		}
		for (int i = 0; i < wps.Length; i++)
		{
			Waypoint wp = wps[i].GetComponent<Waypoint>();
			// Worked example with four points in a loop: (3 + 1) % 4 makes wp3's next wp0. Without
			// a loop the last point keeps its empty nextWaypoints array.
			if (loop || i + 1 < wps.Length) wp.nextWaypoints = new[] { wps[(i + 1) % wps.Length] };
			// wps.Length is added before subtracting 1 so the index never goes negative: for i 0
			// of 4 it gives (0 + 3) % 4 = 3. Without a loop the first point keeps an empty
			// prevWaypoints array.
			if (loop || i > 0) wp.prevWaypoints = new[] { wps[(i + wps.Length - 1) % wps.Length] };
		}
		return wps;
	}

	static void Traffic(GameObject player)
	{
		VehicleManager manager = Add<VehicleManager>(Obj("VehicleManager"));
		// At most 4 AI cars, with at most 2 spawned at once.
		manager.prefabs = new[] { Engine.Prefab(Car("AI Car", "AI", 0, 0)) };
		manager.maxVehicleCount = 4;
		manager.maxSimultaneousSpawn = 2;
		foreach (float z in new[] { 150f, 180f, -150f })
		{
			// Three size-6 trigger areas at x 10 and z 150, 180 and -150, retagged from Untagged
			// to VehicleSpawnPoint.
			GameObject sp = Area("SpawnPoint", null, 10, z, 6).gameObject;
			sp.tag = "VehicleSpawnPoint";
		}
		// The loop is a rectangle: up the x 10 side from z -200 to 250, across to x -10, and back
		// down. Its last point, (-10, 0, -200), is the special car's waypoint.
		GameObject[] loop = Path("VehicleWaypoint", true, new Vector3(10, 0, -200), new Vector3(10, 0, 250), new Vector3(-10, 0, 250), new Vector3(-10, 0, -200));
		GameObject police = Car("Police Car", "AI", 0, 0);
		VehicleBeacon beacon = police.GetComponent<VehicleBeacon>();
		// The police car gets a red light group on the left and a blue one on the right, 1.6 up,
		// plus a siren.
		beacon.lightGroup1 = new[] { Obj("Beacon Red", police, -0.4f, 1.6f, 0) };
		beacon.lightGroup2 = new[] { Obj("Beacon Blue", police, 0.4f, 1.6f, 0) };
		beacon.sirenSound = Clip("siren");
		SpecialCarEvent special = Add<SpecialCarEvent>(Obj("SpecialCarEvent"));
		special.vehiclePrefab = Engine.Prefab(police);
		// The spawn area and the event trigger are children of SpecialCarEvent, which is at the
		// origin, so their positions are effectively world positions.
		special.spawnArea = Area("Spawn Area", special.gameObject, -25, 70, 6).gameObject;
		special.spawnArea.transform.rotation = Quaternion.Euler(0, -90, 0);
		special.vehicleWaypoint = loop[3];
		special.triggerAreas = new[] { Area("Event Trigger", special.gameObject, 0, 70).gameObject };
	}

	static void Pedestrians()
	{
		PedestrianManager manager = Add<PedestrianManager>(Obj("PedestrianManager"));
		manager.prefabs = new[] { Engine.Prefab(Pedestrian("Pedestrian", null, 0, 0)) };
		manager.maxPedestrianCount = 6;
		Vector3[] points = new Vector3[6];
		// Six points at x 8, 40 units apart, from z 40 to z 240 (40 + 40 × 5).
		for (int i = 0; i < points.Length; i++) points[i] = new Vector3(8, 0, 40 + 40 * i);
		foreach (GameObject wp in Path("CivilianWaypoint", false, points))
		{
			// The path is not looped, so walkers reach an end at z 240. Each waypoint gets a 1 by
			// 2 by 1 trigger and a range of 1, down from the default of 5.
			Box(wp, 1, 2, 1, true);
			wp.GetComponent<Waypoint>().range = 1;
		}
	}

	static void Scenery()
	{
		TrafficLight light = Add<TrafficLight>(Obj("TrafficLight", x: 60));
		// The two detectors sit 10 units before the light and 2 units past it along z.
		light.playerDetector1 = Area("Detector1", light.gameObject, 0, -10);
		light.playerDetector2 = Area("Detector2", light.gameObject, 0, 2);
		GameObject red = Obj("Red", light.gameObject), yellow = Obj("Yellow", light.gameObject), green = Obj("Green", light.gameObject);
		foreach (GameObject lamp in new[] { red, yellow, green }) Add<MeshRenderer>(lamp);
		light.redLights = new[] { red };
		light.yellowLights = new[] { yellow };
		light.greenLights = new[] { green };
		light.counterDigit1 = Label<TextMesh>("Digit1", light.gameObject);
		light.counterDigit2 = Label<TextMesh>("Digit2", light.gameObject);
		// The light starts red with its counter at 30.
		light.SetStatus((int)enumTrafficLightStatus.Red);
		light.SetCounter(30);
		Box(Obj("ForbiddenArea", x: -60), 20, 4, 20, true).gameObject.AddComponent<ForbiddenArea>();
		RisingGate rising = Add<RisingGate>(Obj("RisingGate", z: -40));
		rising.playerDetector = Area("Detector", rising.gameObject, 0, 0);
		rising.door = Obj("Door", rising.gameObject);
		RollingGate rolling = Add<RollingGate>(Obj("RollingGate", x: 30, z: -40));
		rolling.playerDetector = Area("Detector", rolling.gameObject, 0, 0);
		rolling.gate = Obj("Gate", rolling.gameObject);
		// The rolling gate's open position is 6 units along x from the gate object.
		rolling.moveTarget = Obj("Gate Open", rolling.gameObject, 6, 0, 0).transform;
	}
}
