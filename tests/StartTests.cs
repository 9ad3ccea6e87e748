/*
 * Runs Program.Main on typed commands from standard input; each screen command prints a block
 * headed "== level ", so the split gives one piece per screen.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TypedCommandsActOnceTheLoadedLevelHasStarted()
	{
		PlayerPrefs.SetString("LANGUAGE_SELECTED", "English");
		PlayerPrefs.SetString("GotoLevel1", "Something");
		PlayerPrefs.SetInt("levelStatus_1", 4);
		Console.SetIn(new StringReader("click Play Button\nscreen\nclick LevelButton2\nclick MissionContinue\nwait 1\nvelocity Player 0 0 10\nscreen\nfocus false\nscreen\n"));
		string[] screens = Output(Program.Main).Split("== level ");
		Assert.Contains("panel Main Menu Panel at x -5000\npanel Level Select Panel at x 0\n", screens[1]);
		Assert.DoesNotContain("paused", screens[2]);
		// 10 m/s is about 22.4 miles per hour, shown as 22.
		Assert.Contains("SpeedLbl: 22\tMPH", screens[2]);
		Assert.Contains("Damage: 0", screens[2]);
		Assert.Contains("(paused)", screens[3]);
	}
}
