/*
 * Plays missions to their end and checks scoring, stars, records and saves, the completion,
 * game-completed, pause and failure panels, and the restart advert. Finish begins mission 3, lets
 * 0.5-second steps pass, puts the car at its flag at (0, 200) and runs two more frames. Paused()
 * checks every sign of a pause at once.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MissionEndTests : GameTest
{
	/// <summary>Mission 3 begun, driven for the given seconds, then finished at its flag.</summary>
	static void Finish(float seconds)
	{
		Begin(3);
		Engine.Run(seconds, 0.5f);
		Drive(0, 200);
		Engine.Frame();
		Engine.Frame();
	}

	static string Text(string label) { return Find<UILabel>(label).text; }

	static int Stars() { return new[] { "LC1", "LC2", "LC3" }.Count(s => Find<UISprite>(s).spriteName == "star"); }

	static bool Paused()
	{
		return Global.IsPaused() && Time.timeScale == 0 && !Find<AudioSource>("Camera_Player").isPlaying && !Find<Camera>("Minimap Camera").enabled;
	}

	[Fact]
	public void MissionCompletedScoresSavesAndShowsTheNewBest()
	{
		GlobalVars.score = 100;
		Begin(3);
		Find<PlayerControls>("Player").damagePercentage = 30;
		Engine.Run(30, 0.5f);
		Drive(0, 200);
		Engine.Frame();
		Engine.Frame();
		Assert.Equal(Global.LEVEL_STATUS_3_STARS, Global.GetMissionStatus(3));
		Assert.InRange(Global.GetMissionRecord(3), 30f, 30.2f);
		Assert.Equal(190, GlobalVars.score);
		Assert.Equal(Global.LEVEL_STATUS_3_STARS, PlayerPrefs.GetInt("levelStatus_3"));
		Assert.Equal(Global.GetMissionRecord(3), PlayerPrefs.GetFloat("levelTime_3"));
		Assert.False(Global.IsGameCompleted());
		// The player's damage of 30 is saved as the car damage when the mission ends.
		Assert.Equal(30f, PlayerPrefs.GetFloat("carDamage"));
		Assert.True(Find("Level Complete New Panel").activeSelf);
		Assert.Equal(3, Stars());
		Assert.Equal("00:30", Text("New Best Time"));
		Assert.True(Global.IsPaused());
	}

	[Theory]
	[InlineData(75, 3, 40)]
	[InlineData(100, 2, 20)]
	[InlineData(130, 1, 0)]
	public void StarsAndScoreFollowTheTimeLimits(float seconds, int status, int bonus)
	{
		// Status n earns n - 1 stars, and the score gains the bonus plus the whole seconds taken:
		// 75 seconds give status 3, two stars and 40 + 75 = 115.
		Finish(seconds);
		Assert.Equal(status, Global.GetMissionStatus(3));
		Assert.Equal(bonus + (int)seconds, GlobalVars.score);
		Assert.Equal(status - 1, Stars());
	}

	[Theory]
	[InlineData(20f, false)]
	[InlineData(40f, true)]
	public void RecordIsKeptOnlyWhenFaster(float record, bool faster)
	{
		Global.missionStatus[3] = Global.LEVEL_STATUS_2_STARS;
		Global.missionRecords[3] = record;
		Finish(30);
		// Only a faster run raises the status, stores levelTime_3 and shows the new-best panel; a
		// slower one shows the run's time next to the kept record.
		Assert.Equal(faster ? Global.LEVEL_STATUS_3_STARS : Global.LEVEL_STATUS_2_STARS, Global.GetMissionStatus(3));
		Assert.Equal(faster, Global.GetMissionRecord(3) < record);
		Assert.Equal(faster, PlayerPrefs.HasKey("levelTime_3"));
		Assert.Equal(faster, Find("Level Complete New Panel") != null);
		if (!faster)
		{
			Assert.Equal("00:30", Text("Current Time"));
			Assert.Equal("00:20", Text("LC Personal Best"));
		}
	}

	[Fact]
	public void StartMessageTimesAreMinutesAndSeconds()
	{
		Global.missionStatus[3] = Global.LEVEL_STATUS_1_STAR;
		Global.missionRecords[3] = 605.7f;
		// 605.7 seconds are 10 minutes and 5 seconds, with the fraction dropped; mission 3's time
		// to beat is 90 seconds.
		Load(1, 3);
		Assert.Equal("10:05", Text("Personal Best"));
		Assert.Equal("01:30", Text("Record To Beat"));
	}

	[Theory]
	[InlineData("NextObjectiveBut", 0f, 4, 1)]
	[InlineData("ContinueButton", 10f, 4, 1)]
	[InlineData("CompReplayButton", 0f, 3, 1)]
	[InlineData("MainMenuBut", 0f, 3, 0)]
	public void CompletionButtonsLoadTheirLevel(string button, float record, int mission, int level)
	{
		// A record of 10 beats the 30-second run, so the plain completion panel with
		// ContinueButton appears instead of the new-best one.
		Global.missionRecords[3] = record;
		Finish(30);
		GameObject camera = Find("Camera_Player");
		Click(button);
		// A destroyed object compares as false in Unity, so the player camera's absence shows the
		// level was replaced.
		Assert.False(camera);
		Assert.Equal(mission, Global.GetCurrentMission());
		Assert.Equal(level, Application.loadedLevel);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GameCompletedScreenIsShownOnce(bool shownBefore)
	{
		// Every mission except 3 is done, so finishing mission 3 completes the game.
		for (int i = 1; i <= 12; i++)
			if (i != 3) Global.missionStatus[i] = Global.LEVEL_STATUS_1_STAR;
		Global.gameCompletedScreenShown = shownBefore;
		Finish(30);
		Assert.True(Global.IsGameCompleted());
		Assert.Equal(1, PlayerPrefs.GetInt("gameCompleted"));
		Click("NextObjectiveBut");
		// The first time, NextObjectiveBut opens the game-completed panel and stays on mission 3;
		// once that panel has been shown, it moves on to mission 4.
		Assert.Equal(!shownBefore, Find("Game Complete Panel") != null);
		Assert.Equal(shownBefore ? 4 : 3, Global.GetCurrentMission());
		Assert.True(Global.IsEndScreenShown());
	}

	[Fact]
	public void Mission12ContinuesToTheGameCompletedScreen()
	{
		// A one-second record keeps the run slower, so ContinueButton is offered; from mission 12
		// it leads to the game-completed panel.
		Global.missionRecords[12] = 1;
		Begin(12);
		Drive(0, 50);
		Drive(0, 100);
		Engine.Run(3.5f);
		Drive(20, 120, 90);
		Engine.Run(0.1f);
		Click("ContinueButton");
		Assert.True(Find("Game Complete Panel").activeSelf);
		Assert.Equal(12, Global.GetCurrentMission());
	}

	[Fact]
	public void RestartShowsAReadyAdvertInstead()
	{
		Begin(3);
		// Driving off the road fails the mission, which offers the restart button.
		Drive(-60, 0);
		Engine.Frame();
		GameObject camera = Find("Camera_Player");
		AdGlobals.adReady = true;
		// A ready advert takes the first click and is used up; the level reloads only on the
		// second click.
		Assert.Contains("Interstitial shown", Output(() => Click("RestartLevelBut")));
		Assert.False(AdGlobals.adReady);
		Assert.True(camera);
		Click("RestartLevelBut");
		Assert.False(camera);
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(3, Global.GetCurrentMission());
	}

	[Fact]
	public void PauseMenuPausesResumesAndLeaves()
	{
		Begin(3);
		Click("MenuBut");
		Assert.True(Find("Pause Menu Panel").activeSelf);
		Assert.True(Paused());
		Click("BackToGame");
		Assert.Null(Find("Pause Menu Panel"));
		Assert.Equal(1, Time.timeScale);
		Assert.True(Find<AudioSource>("Camera_Player").isPlaying);
		Assert.True(Find<Camera>("Minimap Camera").enabled);
		Click("MenuBut");
		Click("PauseMainMenuBut");
		Assert.Equal(0, Application.loadedLevel);
		Engine.Frame();
		// A freshly loaded mission waits at its start message, which meets every check of
		// Paused().
		Load(1, 2);
		Assert.True(Paused());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void EscapeOrLostFocusPausesUntilEscape(bool focus)
	{
		Begin(3);
		if (focus) Engine.Focus(false);
		else Input.Press(KeyCode.Escape);
		Engine.Frame();
		Input.Release(KeyCode.Escape);
		Assert.True(Paused());
		Assert.Contains(GUI.drawn, d => d.kind == "Button" && d.text == "default_ad");
		Input.Press(KeyCode.Escape);
		Engine.Frame();
		Assert.False(Global.IsPaused());
	}

	[Theory]
	[InlineData("Crash", "You crashed the cab!")]
	[InlineData("OffRoad", "You drove off the road!")]
	[InlineData("Offence", "You ran a red light!")]
	[InlineData("TimeOut", "Time is over!")]
	public void FailureShowsItsMessageAndPauses(string failure, string message)
	{
		// Time runs out here only in mission 2; mission 3 can still be finished after 130 seconds.
		Begin(failure == "TimeOut" ? 2 : 3);
		string log = Output(() =>
		{
			if (failure == "Crash") Find("Player").transform.rotation = Quaternion.Euler(0, 0, 90);
			if (failure == "OffRoad") Drive(-60, 0);
			if (failure == "Offence") { Drive(60, -10); Drive(60, -4); }
			if (failure == "TimeOut") Engine.Run(121, 0.5f);
			Engine.Frame();
			Engine.Frame();
		});
		Assert.Single(Regex.Matches(log, "Analytics heat map: player failed at"));
		Assert.True(Find("Task Failed Panel").activeSelf);
		Assert.Equal(message, Text("FailureMessage"));
		Assert.Contains(Find("Camera_Player").GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "objective_failed");
		Assert.True(Global.IsPaused());
	}
}
