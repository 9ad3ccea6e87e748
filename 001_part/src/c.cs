/*
 * Runs the menu scene. On Start it requests an advert, applies the saved volume, builds the click
 * sound source, unpauses time, begins a fade-in and restores progress from PlayerPrefs into
 * Global. Each OnGUI pass shows a loading screen once LoadLevel has been called; otherwise it
 * picks a panel by menuID and draws the full-screen fade texture at the current alpha. Update
 * swaps the UI advert texture when the advert URL from IASScript changes. The level-button helpers
 * share one unlock rule: mission 1 is open, and a later mission opens once the previous one is not
 * LEVEL_STATUS_NOT_COMPLETED.
 */
using MELRATEC.Enums;
using System;
using UnityEngine;

[Serializable]
public class c : MonoBehaviour
{
	[NonSerialized]
	public static bool oneTimeAPI = true;
	
	public GUISkin newSkin;
	
	/// <summary>
	/// Picks the OnGUI panel: 2 draws settings and 3 credits, 1 only logs, 0 and 4 draw nothing,
	/// and any other value calls MainMenu; MainMenuHandler writes 1 and 0.
	/// </summary>
	public int menuID;
	
	public Texture2D loadingBackground;
	
	public Texture2D loadingTexture;
	
	public Texture2D buttonMainMenuBG;
	
	public Texture2D subMenuBackground;
	
	public Texture2D adBorder;
	
	public AudioClip clickSound;
	
	/// <summary>
	/// Exists only when Start found a clickSound, yet PrepAd and every panel button play it
	/// directly, so they rely on that clip being assigned.
	/// </summary>
	private AudioSource clickAS;
	
	public int buttonWidth;
	
	public int buttonHeight;
	
	public Texture2D fadeOutTexture;
	
	public float fadeSpeed;
	
	/// <summary>
	/// Unity draws lower GUI.depth values on top, so -1000 keeps the fade overlay above GUI drawn
	/// at higher depths.
	/// </summary>
	private int drawDepth;
	
	/// <summary>
	/// Overlay opacity, clamped to 0..1; it starts at 1 so the first pass is fully covered.
	/// </summary>
	private float alpha;
	
	/// <summary>
	/// -1 makes alpha fall toward a clear screen, +1 makes it rise toward opaque.
	/// </summary>
	private int fadeDir;
	
	private bool fading;
	
	private bool loadingLevel;
	
	public float masterVolumeSlider;
	
	public float qualitySlider;
	
	public IAS IASScript;
	
	public int screenSize;
	
	public Texture2D adTexture;
	
	public UITexture uiAdTexture;

	/// <summary>
	/// Last advert URL shown; Update compares against it so the texture changes once per new advert
	/// instead of every frame.
	/// </summary>
	public string prevURL;
    private bool canLoad;

    /// <summary>
    /// Defaults only: serialized inspector values for the public fields are applied after
    /// construction and replace these.
    /// </summary>
    public c()
	{
		buttonWidth = 160;
		buttonHeight = 40;
		fadeSpeed = 0.15f;
		drawDepth = -1000;
		alpha = 1f;
		fadeDir = -1;
		qualitySlider = 3f;
		prevURL = "https://play.google.com/store/apps/developer?id=Example+Studio";
	}
	
	/// <summary>
	/// IASScript must be found here because Start uses it straight away; without a chosen language
	/// the scene at build index 2 is loaded instead.
	/// </summary>
	public virtual void Awake()
	{
		GameObject go = GameObject.Find("IAS");
        IASScript = (IAS)go.GetComponent("IAS");
        if (!Language.Selected)
		{
			Application.LoadLevel(2);
		}
	}
	private void CheckPiracy()
	{
		bool toLoad = false;
        if (UnityEngine.Application.platform == RuntimePlatform.OSXWebPlayer || UnityEngine.Application.platform == RuntimePlatform.WindowsWebPlayer)
		{
			if (!Application.absoluteURL.Contains(".arcade.example/") && !Application.absoluteURL.Contains(".arcade-mirror.example/"))
			{
				toLoad = false;
			}
			if (toLoad)
			{
				Application.ExternalEval("top.location.href=\"http://www.arcade.example/tag/unity-games\";");
				UnityEngine.Object.Destroy(gameObject);
			}
		}
	}
    private void OnAPI(bool success)
    {
        if (success == true)
        {
            Debug.Log("API Connected");
        }
        else
        {
            Debug.Log("FAIWULL");
        }
    }
	public virtual void Start()
	{
		// Square root of 15% of the screen area, e.g. 800x480 gives 384000 * 0.15 = 57600 and a
		// result of 240.
		screenSize = (int)Mathf.Sqrt((float)Screen.width * (float)Screen.height * 0.15f);
		Debug.Log("Banner Width: " + screenSize);
		StartCoroutine(IASScript.GetAdvert(AdSize.Banner_320_50));
		AudioListener.volume = Global.GetVolume();
		// The UnityEngine.Object cast uses Unity's overloaded truth test, which is false for an
		// unassigned or destroyed clip.
		if ((UnityEngine.Object)clickSound)
		{
			clickAS = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
			clickAS.loop = false;
			clickAS.playOnAwake = false;
			clickAS.clip = clickSound;
			// Zero doppler keeps the click at its recorded pitch.
			clickAS.dopplerLevel = (float)0;
		}
		// The menu runs at normal speed and unpaused whatever the previous scene left behind.
		Time.timeScale = 1f;
		Global.gamePaused = false;
		FadeIn();
		// Progress must be in Global before any level button or helper reads mission status.
		LoadData();
	}
	
	public virtual void Update()
	{
		// Before any texture arrives nothing is compared. prevURL starts at the same fallback link
		// the constructor sets, so an advert with that exact URL never calls ChangeTexture.
		if (IASScript.LoadedAdTexture)
		{
			if( prevURL != IASScript.LoadedAdInfo.AdUrl )
				ChangeTexture();
			prevURL = IASScript.LoadedAdInfo.AdUrl;
		}
	}
	
	public virtual void ChangeTexture()
	{
		uiAdTexture.mainTexture = IASScript.LoadedAdTexture;
	}
	
	public virtual void OnGUI()
	{
		GUI.skin = newSkin;
		// OnGUI can run several times per frame, so this flag is written on every pass.
		Global.introPlayed = true;
		// Once LoadLevel has set loadingLevel, only the loading screen is drawn; the panels and
		// fade are skipped.
		if (loadingLevel)
		{
			GUI.BeginGroup(new Rect((float)0, (float)0, (float)Screen.width, (float)Screen.height));
			GUI.Box(new Rect((float)0, (float)0, (float)Screen.width, (float)Screen.height), string.Empty);
			GUI.DrawTexture(new Rect((float)0, (float)(Screen.height / 2 - loadingBackground.height / 2), (float)Screen.width, (float)loadingBackground.height), loadingBackground);
			GUI.Label(new Rect((float)0, (float)0, (float)Screen.width, (float)Screen.height), Language.Get("LOADING"), "Header");
			GUI.EndGroup();
		}
		else
		{
			switch (menuID)
			{
				case 0:
				{
					
					break;
				}
				
				case 1:
				{
					// This case only logs, and does so on every OnGUI pass while timeSinceLastAd
					// exceeds 180.
					if (!((AdGlobals.timeSinceLastAd <= 180)))
					{
						Debug.Log("TIME TO SHOW AD");
					}
					
					break;
				}
				
				case 2:
				{
					Settings();
					break;
				}
				
				case 3:
				{
					Credits();
					break;
				}
				
				case 4:
				{
					
					break;
				}
				
				default:
				{
					MainMenu();
					break;
				}
				
			}
			if (fading)
			{
				// Alpha moves by fadeSpeed per second, on the repaint pass alone, so at 0.15 a full
				// fade from 1 to 0 takes about 6.7 seconds.
				if (Event.current.type == EventType.Repaint) alpha += fadeDir * fadeSpeed * Time.deltaTime;
				alpha = Mathf.Clamp01(alpha);
				// A fade stops at either end. If it stopped at 1, for example after FadeOut, the
				// else branch restarts FadeIn on the next pass, so an opaque overlay always clears
				// again.
				if (alpha == 1f || alpha == 0)
				{
					fading = false;
				}
			}
			else if (alpha == 1f)
			{
				FadeIn();
			}
			Color color = GUI.color;
			color.a = alpha;
			GUI.color = color;
			GUI.depth = drawDepth;
			// Drawn on every non-loading pass, even at alpha 0, tinted by the GUI.color alpha set
			// just above.
			GUI.DrawTexture(new Rect((float)0, (float)0, (float)Screen.width, (float)Screen.height), fadeOutTexture);
		}
	}

	
	public virtual void MainMenu()
	{
	}
	
	/// <summary>
	/// MainMenuHandler calls this just before loading a level; it only plays the click sound.
	/// </summary>
	public virtual void PrepAd()
	{
		clickAS.Play();
	}
	
	/// <summary>
	/// Lays out 4 rows of 3 buttons with ids counting 1 to 12 in row order, so row 2 column 1 is
	/// mission 4. A click sets the current mission and loads its scene.
	/// </summary>
	public virtual void LevelSelection()
	{
		int baseHeight = 32;
		// The panel sits baseHeight above the bottom edge, e.g. a screen 480 high with a 300-pixel
		// background puts its top at 480 - 332 = 148.
		GUI.DrawTexture(new Rect((float)0, (float)(Screen.height - (subMenuBackground.height + baseHeight)), (float)Screen.width, (float)subMenuBackground.height), subMenuBackground, ScaleMode.StretchToFill, true);
		// The layout area starts 16 below the panel top and is 32 shorter than the background.
		GUILayout.BeginArea(new Rect((float)0, (float)(Screen.height - (subMenuBackground.height + baseHeight) + 16), (float)Screen.width, (float)(subMenuBackground.height - 32)));
		GUILayout.BeginHorizontal();
		GUILayout.Label(Language.Get("SELECT_OBJECTIVE"));
		GUILayout.FlexibleSpace();
		GUILayout.Label(Language.Get("SCORE") + ": " + GlobalVars.score);
		GUILayout.EndHorizontal();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		int id = 1;
		for (int i = 0; i < 4; i++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			for (int j = 0; j < 3; j++)
			{
				GUIContent levelButtonContent = GetLevelButtonContent(id);
				GUIStyle levelButtonStyle = GetLevelButtonStyle(id);
				if (GUILayout.Button(levelButtonContent, levelButtonStyle, GUILayout.Width((float)buttonWidth), GUILayout.Height((float)buttonHeight)))
				{
					clickAS.Play();
					Global.SetCurrentMission(id);
					LoadLevel(Global.GetLevelIDForMission(id));
				}
				id++;
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(new GUIContent(Language.Get("BACK")), GUILayout.Width((float)buttonWidth), GUILayout.Height((float)buttonHeight)))
		{
			clickAS.Play();
			menuID = 0;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		// The tooltip comes from GetLevelButtonContent, the star value of an unlocked mission.
		// Input.mousePosition counts y from the bottom while GUI counts from the top, hence
		// Screen.height minus y, plus 15 to sit below the cursor.
		if (!string.IsNullOrEmpty(GUI.tooltip))
		{
			GUI.BeginGroup(new Rect(Input.mousePosition.x, Screen.height + 15 - Input.mousePosition.y, (float)140, (float)45));
			GUI.Box(new Rect((float)0, (float)0, (float)140, (float)45), string.Empty, GUI.skin.customStyles[6]);
			GUI.Label(new Rect((float)60, (float)12, (float)80, (float)30), GUI.tooltip, GUI.skin.customStyles[7]);
			GUI.EndGroup();
		}
	}
	
	/// <summary>
	/// Slider values stay in fields between passes and reach Global only on Apply. Cancel returns
	/// to menuID 0 without applying them but leaves the fields as moved.
	/// </summary>
	public virtual void Settings()
	{
		int baseHeight = 16;
		GUI.DrawTexture(new Rect((float)0, (float)(Screen.height - (subMenuBackground.height + baseHeight)), (float)Screen.width, (float)subMenuBackground.height), subMenuBackground, ScaleMode.StretchToFill, true);
		GUILayout.BeginArea(new Rect((float)0, (float)(Screen.height - (subMenuBackground.height + baseHeight) + 16), (float)Screen.width, (float)(subMenuBackground.height - 32)));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Settings", GUI.skin.customStyles[9]);
		GUILayout.EndHorizontal();
		GUILayout.Space((float)32);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Volume: ");
		GUILayout.FlexibleSpace();
		masterVolumeSlider = GUILayout.HorizontalSlider(masterVolumeSlider, (float)0, (float)1, GUILayout.Width((float)Screen.width * 0.6f));
		GUILayout.Space((float)Screen.width * 0.1f);
		GUILayout.EndHorizontal();
		GUILayout.Space((float)16);
		GUILayout.BeginHorizontal();
		GUILayout.Label("Visual Quality: ");
		GUILayout.FlexibleSpace();
		// The range is 0 to the last quality index, e.g. six quality names give 0..5, and rounding
		// snaps the slider to a whole level.
		qualitySlider = GUILayout.HorizontalSlider(qualitySlider, (float)0, (float)(QualitySettings.names.Length - 1), GUILayout.Width((float)Screen.width * 0.6f));
		qualitySlider = Mathf.Round(qualitySlider);
		GUILayout.Space((float)Screen.width * 0.1f);
		GUILayout.EndHorizontal();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(new GUIContent("Apply"), GUILayout.Width((float)180), GUILayout.Height((float)45)))
		{
			clickAS.Play();
			menuID = 0;
			Global.SetVolume(masterVolumeSlider);
			Global.SetQuality((int)qualitySlider);
		}
		if (GUILayout.Button(new GUIContent("Cancel"), GUILayout.Width((float)180), GUILayout.Height((float)45)))
		{
			clickAS.Play();
			menuID = 0;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	/// <summary>
	/// Shows only a title and a Back button that returns to menuID 0.
	/// </summary>
	public virtual void Credits()
	{
		int baseHeight = 16;
		GUI.DrawTexture(new Rect((float)0, (float)(Screen.height - (subMenuBackground.height + baseHeight)), (float)Screen.width, (float)subMenuBackground.height), subMenuBackground, ScaleMode.StretchToFill, true);
		GUILayout.BeginArea(new Rect((float)0, (float)(Screen.height - (subMenuBackground.height + baseHeight) + 16), (float)Screen.width, (float)(subMenuBackground.height - 32)));
		GUILayout.BeginHorizontal();
		GUILayout.Label("Credits");
		GUILayout.EndHorizontal();
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button(new GUIContent("Back"), GUILayout.Width((float)180), GUILayout.Height((float)45)))
		{
			clickAS.Play();
			menuID = 0;
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	public virtual void LoadLevel(int levelID)
	{
		// Set before the load call so OnGUI shows the loading screen for any pass that runs before
		// the scene changes.
		loadingLevel = true;
		Application.LoadLevel(levelID);
	}
	
	/// <summary>
	/// Restarts from fully opaque even if a fade is in progress.
	/// </summary>
	public virtual void FadeIn()
	{
		alpha = 1f;
		fadeDir = -1;
		fading = true;
	}
	
	public virtual void FadeOut()
	{
		alpha = (float)0;
		fadeDir = 1;
		fading = true;
	}
	
	/// <summary>
	/// Label is the zero-padded number, 7 becomes "07." and 12 stays "12."; the tooltip is the star
	/// value for an unlocked mission and empty for a locked one, so no tooltip shows.
	/// </summary>
	public virtual GUIContent GetLevelButtonContent(int id)
	{
		int status = Global.GetMissionStatus(id);
		string number = string.Empty;
		string text = string.Empty;
		if (id < 10)
		{
			number = "0" + id + ".";
		}
		else
		{
			number = id + ".";
		}
		if (id > 1)
		{
			int prevLevelStatus = Global.GetMissionStatus(id - 1);
			if (prevLevelStatus != Global.LEVEL_STATUS_NOT_COMPLETED)
			{
				text = Global.GetMissionStarValue(id).ToString();
			}
		}
		else
		{
			text = Global.GetMissionStarValue(id).ToString();
		}
		return new GUIContent(number, text);
	}
	
	/// <summary>
	/// Same unlock rule as the button helpers, e.g. id 3 is false while mission 2 is
	/// LEVEL_STATUS_NOT_COMPLETED.
	/// </summary>
	public virtual bool IsLevelEnabled(int id)
	{
		int status = Global.GetMissionStatus(id);
		int returnValue;
		if (id > 1)
		{
			int prevLevelStatus = Global.GetMissionStatus(id - 1);
			if (prevLevelStatus == Global.LEVEL_STATUS_NOT_COMPLETED)
			{
				returnValue = 0;
			}
			else
			{
				returnValue = 1;
			}
		}
		else
		{
			returnValue = 1;
		}
		return returnValue != 0;
	}
	
	/// <summary>
	/// A locked mission returns customStyles[5] before its own status is checked. Otherwise
	/// statuses map to customStyles 0 to 4, and an unknown status falls back to the skin's plain
	/// button. The skin needs at least six custom styles here, eight for the tooltip and ten for
	/// Settings.
	/// </summary>
	public virtual GUIStyle GetLevelButtonStyle(int id)
	{
		GUIStyle returnValue = null;
		int status = Global.GetMissionStatus(id);
		if (id > 1)
		{
			int prevLevelStatus = Global.GetMissionStatus(id - 1);
			if (prevLevelStatus == Global.LEVEL_STATUS_NOT_COMPLETED)
			{
				returnValue = GUI.skin.customStyles[5];
				GUIStyle returnValue3 = returnValue;
				return returnValue3;
			}
		}
		if (status == Global.LEVEL_STATUS_NOT_COMPLETED)
		{
			returnValue = GUI.skin.customStyles[0];
		}
		else if (status == Global.LEVEL_STATUS_NO_STARS)
		{
			returnValue = GUI.skin.customStyles[1];
		}
		else if (status == Global.LEVEL_STATUS_1_STAR)
		{
			returnValue = GUI.skin.customStyles[2];
		}
		else if (status == Global.LEVEL_STATUS_2_STARS)
		{
			returnValue = GUI.skin.customStyles[3];
		}
		else if (status == Global.LEVEL_STATUS_3_STARS)
		{
			returnValue = GUI.skin.customStyles[4];
		}
		else
		{
			returnValue = GUI.skin.button;
		}
		GUIStyle returnValue2 = returnValue;
		return returnValue2;
	}
	
	public virtual void LoadData()
	{
		c that = this;
		Debug.Log("Loading Data");
        // Progress always comes from local storage here.
        that.OfflineLoad();
	}
	/// <summary>
	/// Copies a JSON record into Global, falling back to the default given for every missing key;
	/// the gameCompleted key sets both completion flags.
	/// </summary>
	private void OnlineLoad(JSONObject data)
	{
		var that = this;

		Global.data = data;
		Global.SetCarDamage(Convert.ToSingle(that.CheckForNull(data, "carDamage", 0.0f)));
		Global.SetVolume(Convert.ToSingle(that.CheckForNull(data, "volume", 1.0f)));
		Global.SetQuality(Convert.ToInt32(that.CheckForNull(data, "quality", QualitySettings.names.Length - 1)));
		int missionCount = Global.missionStatus.Length - 1;
		for (int i = 1; i < missionCount; i++)
		{
			Global.missionStatus[i] = Convert.ToInt32(that.CheckForNull(data, "levelStatus_" + i, 0));
			Global.missionRecords[i] = Convert.ToSingle(that.CheckForNull(data, "levelTime_" + i, 0));
		}
		GlobalVars.score = Convert.ToInt32(that.CheckForNull(data, "totalScore", 0));
		Global.gameCompleted = Convert.ToBoolean(that.CheckForNull(data, "gameCompleted", false));
		Global.gameCompletedScreenShown = Convert.ToBoolean(that.CheckForNull(data, "gameCompleted", false));
		Debug.Log("Online storage loaded");
	}
	
	private void OnRecievedAvatar(Texture2D avatar)
	{
		Global.userAvatar = avatar;
	}
	
	private void LoadStorageData()
	{
		Debug.Log("LoadStorageData =" + canLoad);
		if (canLoad)
		{
		}
	}
	
	/// <summary>
	/// Returns defaultValue when the key is absent. Otherwise it returns the entry's b member when
	/// the default is a bool and its n member for every other type, so callers convert the result
	/// with Convert.
	/// </summary>
	private object CheckForNull(JSONObject data, string key, object defaultValue)
	{
		var returnValue = ((data.GetField(key) == null) ? defaultValue : ((!(defaultValue.GetType() == typeof(bool))) ? ((object)data[key].n) : ((object)data[key].b)));
		return returnValue;
	}
	
	/// <summary>
	/// Mission entries without a saved key keep whatever Global already holds. Quality defaults to
	/// the highest index and volume to 1.
	/// </summary>
	private void OfflineLoad()
	{
		Global.SetCarDamage(PlayerPrefs.GetFloat("carDamage", 0.0f));
		Global.SetVolume(PlayerPrefs.GetFloat("volume", 1.0f));
		Global.SetQuality(PlayerPrefs.GetInt("quality", QualitySettings.names.Length - 1));
		// Index 0 is never read, so a length of 13 restores missions 1 to 12, as SaveData saves them.
		int lastMission = Global.missionStatus.Length - 1;
		for (int i = 1; i <= lastMission; i++)
		{
			if (PlayerPrefs.HasKey("levelStatus_" + i))
			{
				Global.missionStatus[i] = PlayerPrefs.GetInt("levelStatus_" + i);
			}
			if (PlayerPrefs.HasKey("levelTime_" + i))
			{
				Global.missionRecords[i] = PlayerPrefs.GetFloat("levelTime_" + i);
			}
		}
		// Without a saved key GetInt returns 0, so score starts at 0 and both completion flags are
		// false.
		GlobalVars.score = PlayerPrefs.GetInt("totalScore");
		Global.gameCompleted = PlayerPrefs.GetInt("gameCompleted") == 1;
		Global.gameCompletedScreenShown = PlayerPrefs.GetInt("gameCompleted") == 1;
	}
	
}
