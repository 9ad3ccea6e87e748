using System.Linq;
using UnityEngine;
using Xunit;

public class CheckpointTests : GameTest
{
	/// <summary>
	/// Counts the entries in GUI.drawn of kind "Texture" whose text is the name. The result is how
	/// many times that texture appears in what GUI.drawn holds, so 0 means the icon is not drawn.
	/// </summary>
	static int Icons(string name) { return GUI.drawn.Count(d => d.kind == "Texture" && d.text == name); }
	static bool Active(string name) { return Find(name) != null; }
	static string Text(string name) { return Find<UILabel>(name).text; }
	static string Sprites(params string[] names) { return string.Join(" ", names.Select(n => Find<UISprite>(n).spriteName)); }
	static GameObject Player() { return GameObject.FindGameObjectWithTag("Player"); }

	/// <summary>
	/// Only the z component is set, so Move(0) stops the cab, and x and y are cleared as well.
	/// </summary>
	static void Move(float speed) { Player().rigidbody.velocity = new Vector3(0, 0, speed); }

	[Fact]
	public void MissionStartShowsTheMessageThenContinueBegins()
	{
		// A one-star result with a record of 75 seconds for mission 2 should appear as "01:15"
		// with one filled star. "01:30" and two stars are what the mission asks the player to
		// beat.
		Global.missionStatus[2] = Global.LEVEL_STATUS_1_STAR;
		Global.missionRecords[2] = 75;
		Language.SwitchLanguage("Spanish");
		Load(1, 2);
		Assert.False(Active("Mission 1"));
		Assert.True(Active("Mission 2"));
		Assert.False(Active("Mission 3"));
		Assert.Equal("Pasajero esperando", Text("MissionHeader"));
		Assert.StartsWith("Un pasajero pide un taxi.", Text("MissionBody"));
		Assert.Equal("01:15", Text("Personal Best"));
		Assert.Equal("01:30", Text("Record To Beat"));
		Assert.Equal("star star_empty star_empty", Sprites("PB1", "PB2", "PB3"));
		Assert.Equal("star star star_empty", Sprites("RTB1", "RTB2", "RTB3"));
		// The briefing holds the game paused with timeScale 0 until MissionContinue is clicked.
		Assert.True(Global.IsPaused());
		Assert.Equal(0, Time.timeScale);
		// The marker is fetched before the click so the arrow's target can be checked as the same
		// object afterwards.
		GameObject marker = Find("Marker");
		Click("MissionContinue");
		Engine.Run(10);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("Mission Panel"));
		Assert.True(Active("Game GUI Panel"));
		Assert.Equal("01:49", Text("TimeLabel"));
		Assert.True(Active("Arrow"));
		Assert.Same(marker, Find<InGameGUI>("Camera_Player").arrowTarget);
	}

	[Fact]
	public void ObjectivesMoveThroughTheirCheckpoints()
	{
		Begin(1);
		Assert.Equal("Drive to the checkpoint, then stop in the marked area.", Text("ObjectiveLabel"));
		Assert.Equal(1, Icons("minimap_green"));
		// Reaching (0, 50) swaps the green minimap icon for a flag and shows the checkpoint panel
		// after one frame.
		Drive(0, 50);
		Engine.Frame();
		Assert.True(Active("Checkpoint Panel"));
		Assert.Equal(0, Icons("minimap_green"));
		Assert.Equal(1, Icons("minimap_flag"));
		Drive(0, 100);
		Engine.Run(3.5f);
		Assert.Equal("Park the cab exactly on the marker.", Text("ObjectiveLabel"));
		Assert.True(Active("Objective Complete Panel"));
		Assert.Equal(1, Icons("minimap_flag"));
		// 3.5 s plus 4.1 s after the first checkpoint, both panels are gone.
		Engine.Run(4.1f);
		Assert.False(Active("Checkpoint Panel"));
		Assert.False(Active("Objective Complete Panel"));
		// Cab at (20, 120) heading 90 is the parking spot that completes the level.
		Drive(20, 120, 90);
		Engine.Frame();
		Assert.True(Active("Level Complete New Panel"));
	}

	[Fact]
	public void PassengerIsPickedUpAndDroppedOff()
	{
		Begin(2);
		GameObject passenger = Find("Passenger");
		Vehicle car = Player().GetComponent<Vehicle>();
		Drive(-30, 60);
		Input.Press(KeyCode.UpArrow);
		Engine.Run(1);
		// Throttle stays at 0 while the passenger boards, even with UpArrow held. After 8 s in all
		// it returns to 1.
		Assert.Equal(0, car.throttle);
		Engine.Run(7);
		Assert.False(passenger.activeSelf);
		// Once on board, the passenger is deactivated and parented to the cab. Because the parent
		// setter keeps world position, its x stays near -28.
		Assert.Same(Player().transform, passenger.transform.parent);
		Assert.Equal(-28, passenger.transform.position.x, 0);
		Assert.Equal(1, car.throttle);
		Input.Release(KeyCode.UpArrow);
		Drive(-30, 160);
		Engine.Run(3);
		Assert.True(passenger.activeSelf);
		// Dropped at z 160, the passenger is active again at (-28, 0, 160).
		Assert.Equal(new Vector3(-28, 0, 160), passenger.transform.position);
		Assert.True(Active("Level Complete New Panel"));
	}

	[Fact]
	public void ObjectivePanelSlidesWithTab()
	{
		Begin(1);
		Transform panel = Find("Objective Panel").transform;
		// The panel starts out at x 0 and slides to between -8 and -7 within 5.5 s. Holding Tab
		// brings it back to 0 within 0.5 s.
		Engine.Run(0.5f);
		Assert.Equal(0, panel.position.x);
		Engine.Run(5);
		Assert.InRange(panel.position.x, -8, -7);
		Input.Press(KeyCode.Tab);
		Engine.Run(0.5f);
		Assert.Equal(0, panel.position.x);
		Input.Release(KeyCode.Tab);
		Engine.Run(0.5f);
		Assert.InRange(panel.position.x, -8, -7);
		// A 0.1 s tap leaves the panel part way, between -6 and -3, one frame after release, and
		// it is hidden again 0.5 s later.
		Input.Press(KeyCode.Tab);
		Engine.Run(0.1f);
		Input.Release(KeyCode.Tab);
		Engine.Frame();
		Assert.InRange(panel.position.x, -6, -3);
		Engine.Run(0.5f);
		Assert.InRange(panel.position.x, -8, -7);
	}

	[Fact]
	public void ProgressBarRestartsWhenTheCarMovesOrLeaves()
	{
		Begin(1);
		Drive(0, 50);
		Drive(0, 100);
		Checkpoint cp = Find<Checkpoint>("NormalWithProgressbar Checkpoint");
		// 2 s stopped at the checkpoint fills the bar. Moving at speed 1 empties it and shows the
		// Stop Panel.
		Engine.Run(2);
		Assert.Equal(1, Icons("progress_full"));
		Assert.False(Active("Stop Panel"));
		Move(1);
		Engine.Frame();
		Assert.True(Active("Stop Panel"));
		Assert.Equal(0, Icons("progress_full"));
		Move(0);
		Engine.Run(2.5f);
		Assert.False(Active("Stop Panel"));
		// After leaving to z 130 and returning, timing starts again from zero. 2.5 s is not enough
		// to reach the checkpoint, and 3.5 s is.
		Drive(0, 130);
		Drive(0, 100);
		Engine.Run(2.5f);
		Assert.False(cp.reached);
		Engine.Run(1);
		Assert.True(cp.reached);
	}

	/// <summary>
	/// Each row moves one value away from the spot at (20, 120) heading 90 that completes the
	/// level: 1.5 along x, 15 degrees of heading, or a speed of 1. No row parks. The Stop Panel
	/// shows only in the row with speed.
	/// </summary>
	[Theory]
	[InlineData(1.5f, 0f, 0f, false)]
	[InlineData(0f, 15f, 0f, false)]
	[InlineData(0f, 0f, 1f, false)]
	public void PrecisionParkingNeedsDistanceAngleAndSpeed(float off, float turn, float speed, bool parked)
	{
		Begin(1);
		Drive(0, 50);
		Drive(0, 100);
		Engine.Run(3.5f);
		Checkpoint cp = Find<Checkpoint>("PrecisionParking Checkpoint");
		Move(speed);
		Drive(20 + off, 120, 90 + turn);
		Engine.Frame();
		Assert.Equal(parked, cp.reached);
		Assert.Equal(speed > 0, Active("Stop Panel"));
	}

	[Fact]
	public void PickupWaitsForTheCabStoppedAtTheMarker()
	{
		Begin(2);
		PedestrianAI passenger = Find<PedestrianAI>("Passenger");
		// Neither stopping 2 short of the marker nor stopping on it turned 15 degrees starts the
		// passenger walking.
		Drive(-30, 62);
		Drive(-30, 60, 15);
		Assert.False(passenger.isMoving);
		Assert.False(Active("Stop Panel"));
		Move(1);
		Drive(-30, 60);
		Assert.True(Active("Stop Panel"));
		Assert.False(passenger.isMoving);
		Move(0);
		// 0.04 s after the cab stops on the marker, the Stop Panel is gone and the passenger
		// walks.
		Engine.Run(0.04f);
		Assert.False(Active("Stop Panel"));
		Assert.True(passenger.isMoving);
	}

	[Fact]
	public void UnknownMissionFallsBackToTheFirst()
	{
		// Mission index 7 shows mission 1 and its "First Fare" header.
		Load(1, 7);
		Assert.True(Active("Mission 1"));
		Assert.False(Active("Mission 2"));
		Assert.Equal("First Fare", Text("MissionHeader"));
	}
}
