/*
 * Drives the start menu and its settings through the GameTest helpers, then checks the statics,
 * PlayerPrefs, the loaded level and the GUI.drawn record of immediate-mode drawing. Menu() chooses
 * English before loading level 0, which keeps the start from turning aside to the language screen
 * (level 2). Several tests reset the statics and load the menu again as a new start, so anything
 * the menu restores must come from PlayerPrefs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>The menu with a language already chosen in this run.</summary>
	static void Menu()
	{
		Language.SwitchLanguage("English");
		Load(0);
	}

	/// <summary>Draws c.LevelSelection in an OnGUI pass, with the menu's skin.</summary>
	class LevelSelectionPass : MonoBehaviour
	{
		public c menu;
		/// <summary>
		/// The skin is set on each pass before drawing, so the style names recorded in GUI.drawn
		/// are those of the menu's skin.
		/// </summary>
		void OnGUI() { GUI.skin = menu.newSkin; menu.LevelSelection(); }
	}

	[Fact]
	public void LanguageChoiceSwitchesSavesAndLoadsTheMenu()
	{
		// With no language chosen, level 0 turns aside to level 2, the language screen, after one
		// frame.
		Load(0);
		Engine.Frame();
		Assert.Equal(2, Application.loadedLevel);
		Engine.Frame();
		var flags = GUI.drawn.FindAll(d => d.kind == "Button");
		Assert.Equal(Language.GetLanguages().Length, flags.Count);
		Assert.Equal("Languages/Assets/English/Flag", flags[0].text);
		Assert.Contains(GUI.drawn, d => d.kind == "Button" && d.text == "Languages/Assets/Spanish/Flag");
		GameObject loading = Find<LangGIU>("LangGIU").loadingScreen;
		// Choosing a flag saves it, shows the loading screen, loads level 0 and switches the
		// strings, so LOADING reads in Spanish.
		Gui("Languages/Assets/Spanish/Flag");
		Assert.Equal("Spanish", PlayerPrefs.GetString("LANGUAGE_SELECTED"));
		Assert.True(loading.activeSelf);
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal("Cargando...", Language.Get("LOADING"));

		// A new start: the saved choice is applied and the menu loaded without a click.
		Language.SwitchLanguage("English");
		// The choice is dropped from the statics but kept in PlayerPrefs, so level 0 no longer
		// sends the start to level 2.
		Language.Selected = false;
		Load(0);
		Engine.Frame();
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal("Spanish", Language.CurrentLanguage());

		// So it is where the level has no loading screen.
		Language.Selected = false;
		Load(0);
		Find<LangGIU>("LangGIU").loadingScreen = null;
		Engine.Frame();
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void MenuStartRestoresTheSavedProgress()
	{
		Global.missionStatus[1] = 4;
		Global.missionRecords[1] = 61.5f;
		Global.missionStatus[12] = 2;
		Global.missionRecords[12] = 90;
		Global.gameCompleted = true;
		// SaveData writes the mission statuses, records and completion; the three setters below
		// each store their own key as well, as other tests check.
		Global.SaveData();
		Global.SetVolume(0.4f);
		Global.SetQuality(2);
		Global.SetCarDamage(30);
		GlobalVars.score = 750;
		// A new start of the program: the statics as at start, PlayerPrefs as saved.
		string saved = File.ReadAllText(PlayerPrefs.path);
		Array.Clear(Global.missionStatus);
		Array.Clear(Global.missionRecords);
		Global.gameCompleted = false;
		Global.masterVolume = 1;
		Global.currentCarDamage = 0;
		GlobalVars.score = 0;
		QualitySettings.SetQualityLevel(5, false);
		File.WriteAllText(PlayerPrefs.path, saved);
		PlayerPrefs.path = PlayerPrefs.path;

		Menu();
		Assert.Equal(4, Global.GetMissionStatus(1));
		Assert.Equal(61.5f, Global.GetMissionRecord(1));
		Assert.Equal(2, Global.GetMissionStatus(12));
		Assert.Equal(90, Global.GetMissionRecord(12));
		Assert.Equal(0.4f, Global.GetVolume());
		Assert.Equal(0.4f, AudioListener.volume);
		Assert.Equal(2, Global.GetQuality());
		Assert.Equal(30, Global.GetCarDamage());
		Assert.Equal(750, GlobalVars.score);
		Assert.True(Global.IsGameCompleted());
		// A saved completed game also counts its end screen as shown, so it will not be shown
		// again.
		Assert.True(Global.IsEndScreenShown());
	}

	[Fact]
	public void FirstStartUsesTheDefaultSettings()
	{
		// These values are set only in the statics, with nothing in PlayerPrefs, so the menu start
		// replaces them: volume 1, the last index of QualitySettings.names and no damage.
		Global.masterVolume = 0.2f;
		Global.currentCarDamage = 40;
		QualitySettings.SetQualityLevel(1, false);
		Menu();
		Assert.Equal(1, Global.GetVolume());
		Assert.Equal(QualitySettings.names.Length - 1, Global.GetQuality());
		Assert.Equal(0, Global.GetCarDamage());
	}

	[Fact]
	public void PlayStartsMissionOneFirstThenOpensTheLevelSelection()
	{
		// With no GotoLevel1 pref, the first Play goes straight to mission 1 in level 1 and sets
		// that pref.
		Menu();
		Click("Play Button");
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1, Global.GetCurrentMission());
		Assert.NotEmpty(PlayerPrefs.GetString("GotoLevel1"));

		// Indexed by mission: status 4 is three stars, 3 is two, 2 is one, 1 is completed without
		// stars, and 0 is not completed.
		int[] status = { 0, 4, 1, 2, 3, 0, 0, 0, 4 };
		status.CopyTo(Global.missionStatus, 0);
		Menu();
		Click("Play Button");
		// The second Play, with GotoLevel1 set, swaps the two panels' x positions and hides the
		// Play button.
		Assert.Equal(-5000, Find("Main Menu Panel").transform.position.x);
		Assert.Equal(0, Find("Level Select Panel").transform.position.x);
		Assert.Null(Find("Play Button"));
		Assert.Equal(1, Find<c>("Main Camera").menuID);
		// Mission 8 has three stars but mission 7 is not done: the lock wins; 9 opens after 8.
		string[] sprites = "3stars 0stars 1star 2stars not_completed not_available not_available not_available not_completed not_available not_available not_available".Split(' ');
		for (int i = 1; i <= 12; i++)
			Assert.Equal("button_level_" + sprites[i - 1], Find<UISprite>("LevelButton" + i).spriteName);
	}

	[Fact]
	public void LevelButtonLoadsItsMissionAndBackRestoresTheMainPanel()
	{
		PlayerPrefs.SetString("GotoLevel1", "Something");
		// Mission 2 is done, even with no stars, so mission 3 is open.
		Global.missionStatus[2] = 1;
		Menu();
		Click("Play Button");
		// Back moves the panels to their start positions: main at 0, level selection at 5000.
		Click("Back Button");
		Assert.Equal(0, Find("Main Menu Panel").transform.position.x);
		Assert.Equal(5000, Find("Level Select Panel").transform.position.x);
		Assert.NotNull(Find("Play Button"));
		Assert.Equal(0, Find<c>("Main Camera").menuID);
		Click("LevelButton3");
		Assert.Equal(3, Global.GetCurrentMission());
		Assert.Equal(1, Application.loadedLevel);
		// c.OnGUI drew the loading screen while the level loaded.
		Assert.Contains(GUI.drawn, d => d.kind == "Label" && d.text == "Loading..." && d.style == "Header");
	}

	[Theory]
	[InlineData(1, 1)]	// mission 1 is always open
	[InlineData(4, 0)]	// mission 3 is not completed: locked
	public void LevelButtonOpensOnlyAfterThePreviousMission(int button, int mission)
	{
		Menu();
		Click("LevelButton" + button);
		Assert.Equal(mission, Global.GetCurrentMission());
		// A locked button loads nothing: the mission stays 0 and level 0 stays loaded.
		Assert.Equal(mission == 0 ? 0 : 1, Application.loadedLevel);
	}

	[Fact]
	public void LinkButtonsOpenTheirPages()
	{
		Menu();
		string studio = "OpenURL: https://play.google.com/store/apps/developer?id=Example+Studio";
		Assert.Contains(studio, Output(() => Click("Banner Button")));
		Assert.Contains("OpenURL: http://youtu.be/7Sq56AjOoiU", Output(() => Click("WalkthroughBut")));
		Assert.Contains(studio, Output(() => Click("PlayMoreBut")));
		IAS ias = Find<IAS>("IAS");
		// Once IAS holds a texture, the banner opens the advert's AdUrl and shows that texture.
		ias.LoadedAdTexture = new Texture2D(32, 32);
		ias.LoadedAdInfo.AdUrl = "http://ad.example/game";
		Assert.Contains("OpenURL: http://ad.example/game", Output(() => Click("Banner Button")));
		Assert.Same(ias.LoadedAdTexture, Find<UITexture>("Banner Texture").mainTexture);

		Begin();
		Click("MenuBut");
		// The pause menu of level 1 has its own PlayMoreBut, which opens a different developer
		// page.
		Assert.Contains("OpenURL: https://play.google.com/store/apps/developer?id=TorvaTo.com+FZE", Output(() => Click("PlayMoreBut")));
	}

	[Fact]
	public void MenuScreensAreDrawnByOnGUI()
	{
		Menu();
		c menu = Find<c>("Main Camera");
		Func<float> fade = () => GUI.drawn.Find(d => d.text == "fade").alpha;
		// The fade overlay's alpha is between 0.8 and 0.9 after one second and has reached 0 by
		// seven.
		Engine.Run(1);
		Assert.InRange(fade(), 0.8f, 0.9f);
		Engine.Run(6);
		Assert.Equal(0, fade());

		menu.menuID = 2;
		menu.masterVolumeSlider = 0.3f;
		// Screen 2 holds both sliders; Apply stores the quality slider's 1.6 as level 2.
		menu.qualitySlider = 1.6f;
		Engine.Frame();
		Assert.Equal(2, GUI.drawn.FindAll(d => d.kind == "Slider").Count);
		Gui("Apply");
		Assert.Equal(0, menu.menuID);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("volume"));
		Assert.Equal(2, PlayerPrefs.GetInt("quality"));
		menu.menuID = 2;
		menu.masterVolumeSlider = 0.9f;
		Gui("Cancel");
		Assert.Equal(0, menu.menuID);
		Assert.Equal(0.3f, Global.GetVolume());
		menu.menuID = 3;
		Gui("Back");
		Assert.Contains(GUI.drawn, d => d.kind == "Label" && d.text == "Credits");
		Assert.Equal(0, menu.menuID);

		int[] status = { 0, 4, 1, 2, 3, 0, 0, 0, 4 };
		status.CopyTo(Global.missionStatus, 0);
		GlobalVars.score = 750;
		Engine.Build(() => new GameObject("Level Selection").AddComponent<LevelSelectionPass>().menu = menu);
		Engine.Frame();
		// These are the same statuses as in the Play test, so the styles follow the sprites there;
		// locked missions carry an empty tooltip.
		string[] styles = { "Level3Stars", "Level0Stars", "Level1Star", "Level2Stars", "LevelNotCompleted", "LevelLocked", "LevelLocked", "LevelLocked" };
		string[] tips = { "20", "30", "50", "60", "70", "", "", "" };
		for (int i = 1; i <= 8; i++)
			Assert.Contains(GUI.drawn, d => d.text == "0" + i + "." && d.style == styles[i - 1] && d.tooltip == tips[i - 1]);
		Assert.Contains(GUI.drawn, d => d.text == "12." && d.style == "LevelLocked");
		Assert.Contains(GUI.drawn, d => d.text == "Score: 750");
		Gui("02.");
		Assert.Equal(2, Global.GetCurrentMission());
		Assert.Equal(1, Application.loadedLevel);
	}

	[Fact]
	public void VolumeAndCarDamageAreClampedAppliedAndSaved()
	{
		// 120 is clamped to 1 for the volume and to 99 for the car damage, and both clamped values
		// are saved.
		Global.SetVolume(120);
		Global.SetCarDamage(120);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(1, PlayerPrefs.GetFloat("volume"));
		Assert.Equal(99, Global.GetCarDamage());
		Assert.Equal(99, PlayerPrefs.GetFloat("carDamage"));
	}

	[Fact]
	public void QualityPauseAndAudioSettingsApply()
	{
		Begin();
		Global.SetQuality(2);
		Assert.Equal(2, Global.GetQuality());
		Assert.Equal(2, PlayerPrefs.GetInt("quality"));
		AudioSource music = Find<AudioSource>("Camera_Player");
		Global.PauseGame(true);
		Assert.True(Global.IsPaused());
		Assert.Equal(0, Time.timeScale);
		Assert.False(music.isPlaying);
		Global.PauseGame(false);
		Assert.False(Global.IsPaused());
		Assert.Equal(1, Time.timeScale);
		Assert.True(music.isPlaying);
		Global.SetVolume(0.5f);
		// Turning audio off pauses the listener and zeroes its volume; turning it on restores the
		// 0.5 set before.
		Global.SetAudioEnabled(false);
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
		Global.SetAudioEnabled(true);
		Assert.False(AudioListener.pause);
		Assert.Equal(0.5f, AudioListener.volume);
	}
}
