/*
 * Checks level 1's world scripts: traffic light lamps, countdown and offences, gates, a
 * view-distance area, the special car event, scenery helpers and the loading screen layout. The
 * helpers read a light's two counter digits and the first lamp of each colour as text, and
 * Approach drives through a light's detectors into their overlap.
 */
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
	static TrafficLight Light() { return Find<TrafficLight>("TrafficLight"); }
	static string Digits(TrafficLight light) { return light.counterDigit1.text + "|" + light.counterDigit2.text; }
	static string Lamps(TrafficLight light) { return $"{light.redLights[0].renderer.enabled} {light.yellowLights[0].renderer.enabled} {light.greenLights[0].renderer.enabled}"; }
	static bool Failed() { return Find<InGameGUI>("Camera_Player").taskFailedPanel.activeSelf; }

	/// <summary>Through detector 1 or 2 of the light into the overlap of both, then a frame for the GUI.</summary>
	static void Approach(float fromZ)
	{
		Drive(60, fromZ);
		Drive(60, -4);
		Engine.Frame();
	}

	[Fact]
	public void TrafficLightSwitchesLampsCountsDownAndStopsOutOfOrder()
	{
		Begin();
		TrafficLight light = Light();
		// The counter shows 29 seconds as tens and units; after 10 seconds it reads 19.
		Assert.Equal("2|9", Digits(light));
		light.SetStatus((int)enumTrafficLightStatus.Green);
		Assert.Equal("False False True", Lamps(light));
		Engine.Run(10);
		Assert.Equal("1|9", Digits(light));
		light.SetStatus((int)enumTrafficLightStatus.Red);
		// Out of order, the counter stays at 19 and running the red light is no offence.
		light.SetOutOfOrder(true);
		Engine.Run(5);
		Assert.Equal("1|9", Digits(light));
		Approach(-10);
		Assert.False(Failed());
	}

	[Theory]
	[InlineData(enumTrafficLightStatus.NoLights, "False False False")]
	[InlineData(enumTrafficLightStatus.Red, "True False False")]
	[InlineData(enumTrafficLightStatus.RedYellow, "True True False")]
	[InlineData(enumTrafficLightStatus.Yellow, "False True False")]
	[InlineData((enumTrafficLightStatus)7, "True False False")]
	public void SetStatusLightsTheLampsOfEachStatus(enumTrafficLightStatus status, string lamps)
	{
		Load(1);
		TrafficLight light = Light();
		// Green is set first, so each case must switch lamps off as well as on; the unknown status
		// 7 lights the red lamp alone.
		light.SetStatus((int)enumTrafficLightStatus.Green);
		light.SetStatus((int)status);
		Assert.Equal(lamps, Lamps(light));
	}

	[Fact]
	public void CounterShowsTensAndUnitsThenClearsOncePassed()
	{
		Begin();
		TrafficLight light = Light();
		// After 21 seconds, 29 - 21 = 8 seconds are left, shown as 0|8; ten seconds later the
		// light has passed and both digits are empty.
		Engine.Run(21);
		Assert.Equal("0|8", Digits(light));
		Engine.Run(10);
		Assert.Equal("|", Digits(light));
	}

	[Theory]
	[InlineData(enumTrafficLightStatus.Red, 2f, false)]
	[InlineData(enumTrafficLightStatus.Green, -10f, false)]
	public void PassingARedLightIsAnOffenceOnlyFromDetector1To2(enumTrafficLightStatus status, float fromZ, bool offence)
	{
		Begin();
		Light().SetStatus((int)status);
		// Coming from z 2 passes detector 2 first, so red gives no offence; coming from -10 on
		// green gives none either.
		Approach(fromZ);
		Assert.Equal(offence, Failed());
	}

	[Fact]
	public void GatesOpenWhileThePlayerIsInTheirDetectorAndCloseAfter()
	{
		Begin();
		Transform door = Find<RisingGate>("RisingGate").door.transform;
		Transform gate = Find<RollingGate>("RollingGate").gate.transform;
		// In the rising gate's detector the door turns to 70 degrees within a second, and it
		// closes within five once the car leaves.
		Drive(0, -40);
		Engine.Run(1);
		Assert.True(Quaternion.Angle(door.rotation, Quaternion.Euler(70, 0, 0)) < 1);
		Drive(30, -40);
		Engine.Run(5);
		Assert.True(Quaternion.Angle(door.rotation, Quaternion.identity) < 1);
		// While the car is in its detector, the rolling gate slides from x 30 to 33 after five
		// seconds and 36 after eleven, then returns to 30 after the car leaves.
		Assert.Equal(33, gate.position.x, 0);
		Engine.Run(6);
		Assert.Equal(36, gate.position.x, 0);
		Drive(0, 0);
		Engine.Run(11);
		Assert.Equal(30, gate.position.x, 0);
	}

	[Fact]
	public void ViewDistanceChangesWhenThePlayerEntersTheArea()
	{
		Begin();
		// An area at z -80 whose far clip plane is 350, against the 1000 in force before.
		Engine.Build(() => Levels.Area("View Area", null, 0, -80).gameObject.AddComponent<ChangeViewDistanceOnEnter>().newViewDistance = 350);
		Engine.Frame();
		Assert.Equal(1000, Camera.main.farClipPlane);
		Drive(0, -80);
		Assert.Equal(350, Camera.main.farClipPlane);
	}

	[Fact]
	public void SpecialCarEventSendsItsCarWithBeaconAndSirenOnce()
	{
		Begin();
		SpecialCarEvent ev = Find<SpecialCarEvent>("SpecialCarEvent");
		Assert.Null(ev.spawnedVehicle);
		// With isEnabled false, driving into the trigger at z 70 spawns nothing.
		ev.isEnabled = false; // as Start leaves it in most runs
		Drive(0, 70);
		Assert.Null(ev.spawnedVehicle);
		ev.isEnabled = true;
		// Enabling it with the car still there spawns one car at x -25 moving at 40 towards
		// negative x, parented to the event.
		Engine.Frame();
		GameObject car = ev.spawnedVehicle;
		Assert.Equal(new Vector3(-25, 0.25f, 70), car.transform.position);
		Assert.Equal(-40, car.rigidbody.velocity.x, 1);
		Assert.Same(Find("VehicleWaypoint3"), car.GetComponent<VehicleAI>().waypoint);
		Assert.Same(ev.transform, car.transform.parent);
		VehicleBeacon beacon = car.GetComponent<VehicleBeacon>();
		// Waits up to 50 frames for the first light group to come on, then checks that the siren
		// plays and that the groups take turns.
		for (int i = 0; i < 50 && !beacon.lightGroup1[0].activeSelf; i++) Engine.Frame();
		Engine.Run(0.3f);
		Assert.True(car.GetComponent<AudioSource>().isPlaying);
		Assert.False(beacon.lightGroup2[0].activeSelf);
		Engine.Run(0.5f);
		Assert.False(beacon.lightGroup1[0].activeSelf);
		Assert.True(beacon.lightGroup2[0].activeSelf);
		Drive(0, 0);
		// Leaving and re-entering keeps the first car and spawns no second one.
		Drive(0, 70);
		Assert.Same(car, ev.spawnedVehicle);
	}

	[Fact]
	public void SceneryHelpersRotateAndColourTheirTargets()
	{
		Material[] materials = { new Material(), new Material() };
		Color[] colors = { Color.red, Color.blue };
		GameObject spinner = null, random = null, tinted = null, left = null, right = null;
		Engine.Build(() =>
		{
			spinner = new GameObject("Windmill");
			RotateTarget rotate = spinner.AddComponent<RotateTarget>();
			rotate.@object = spinner;
			rotate.rotationPerUpdate = new Vector3(0, 90, 0);
			random = new GameObject("Car Body");
			random.AddComponent<MeshRenderer>();
			RandomMaterial material = random.AddComponent<RandomMaterial>();
			material.target = random;
			material.materialList = materials;
			tinted = new GameObject("House");
			tinted.AddComponent<MeshRenderer>();
			RandomMaterialColor tint = tinted.AddComponent<RandomMaterialColor>();
			tint.target = tinted;
			tint.colors = colors;
			left = new GameObject("Left");
			right = new GameObject("Right");
			left.AddComponent<MeshRenderer>();
			right.AddComponent<MeshRenderer>();
			MaterialColor pair = left.AddComponent<MaterialColor>();
			// MaterialColor pairs targets and colours by index: left red, right blue.
			pair.targets = new[] { left, right };
			pair.colors = colors;
		});
		Engine.Run(1);
		Assert.Equal(90, spinner.transform.eulerAngles.y, 0);
		Assert.Contains(random.renderer.material, materials);
		Assert.Contains(tinted.renderer.material.color, colors);
		Assert.Equal(Color.red, left.renderer.material.color);
		Assert.Equal(Color.blue, right.renderer.material.color);
	}

	[Fact]
	public void LoadingTextIsCentredAndTheBackgroundFillsTheScreen()
	{
		Load(2);
		Assert.Equal(new Rect(0, 0, 1280, 720), Find<GUITexture>("Background").pixelInset);
		GameObject loading = Find<LangGIU>("LangGIU").loadingScreen;
		Language.SwitchLanguage("Spanish");
		loading.SetActive(true);
		Engine.Frame();
		GUIText text = loading.GetComponent<GUIText>();
		// On a 1280 by 720 screen the text sits at the centre, 640 by 360; switching language
		// changes the text without reloading.
		Assert.Equal(new Vector2(640, 360), text.pixelOffset);
		Assert.Equal("Cargando...", text.text);
	}
}
