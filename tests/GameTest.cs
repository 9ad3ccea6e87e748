using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program afresh: an empty scene, its own PlayerPrefs file, the game's
/// statics as at start, English not yet chosen, and the host's level builders registered.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Engine.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid() + ".prefs");
		Debug.enabled = false;
		Array.Clear(Global.missionStatus);
		Array.Clear(Global.missionRecords);
		Global.currentMissionID = 0;
		Global.gameCompleted = Global.gameCompletedScreenShown = Global.gamePaused = false;
		Global.audioEnabled = true;
		Global.masterVolume = 1;
		Global.currentCarDamage = 0;
		GlobalVars.score = 0;
		AdGlobals.adReady = false;
		AdGlobals.timeSinceLastAd = 0;
		Language.SwitchLanguage("English");
		Language.Selected = false;
		UnityEngine.Random.seed = 1;
		Levels.Register();
	}

	public void Dispose() { File.Delete(PlayerPrefs.path); }

	/// <summary>Loads the level as the engine does and runs its first frame.</summary>
	protected static void Load(int level, int mission = 0)
	{
		Global.SetCurrentMission(mission);
		Engine.LoadLevel(level);
		Engine.Frame();
	}

	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	/// <summary>An NGUI click on the object, then a frame.</summary>
	protected static void Click(string name)
	{
		GameObject.Find(name).SendMessage("OnClick");
		Engine.Frame();
	}

	/// <summary>Clicks the immediate-mode button with this text or texture in the next frame.</summary>
	protected static void Gui(string target)
	{
		GUI.Click(target);
		Engine.Frame();
	}

	/// <summary>What the action writes to standard output (OpenURL, the stand-ins' logs).</summary>
	protected static string Output(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		Debug.enabled = true;
		try { action(); }
		finally { Console.SetOut(old); Debug.enabled = false; }
		return w.ToString();
	}

	/// <summary>Level 1 with the mission's start message dismissed: the timer runs and the HUD is on.</summary>
	protected static void Begin(int mission = 1)
	{
		Load(1, mission);
		Click("MissionContinue");
	}

	/// <summary>Places the player's car, as the physics engine would, and runs a frame.</summary>
	protected static void Drive(float x, float z, float turn = 0)
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		player.transform.position = new Vector3(x, 0, z);
		player.transform.rotation = Quaternion.Euler(0, turn, 0);
		Engine.Frame();
	}
}
