/*
 * Drives the in-game overlay for a driving mission: it toggles NGUI panels and draws
 * immediate-mode GUI buttons from a set of show flags that the game's mission code sets through
 * the public methods. Those entry points, such as ErrorMessage, LevelCompleted, ShowStartMessage
 * and SetObjectiveText, only record state and flags. Update turns the flags into pausing, timer
 * expiry and the objective panel slide, and OnGUI draws the matching panel each GUI pass.
 * Result-screen buttons store their name in previousButton and then either show an interstitial ad
 * or run buttonResponses, which picks the level to load from that name. State is shared with the
 * Global and AdGlobals statics, including the pause state, mission progress and ad readiness.
 */
using UnityEngine;
using System;
using FOG2;

using Boo.Lang.Runtime;

[System.Serializable]
public class InGameGUI : MonoBehaviour
{
	// Boolean flags to determine in-game state
	
	private bool loadingLevel = false;
	
	// Objective and Checkpoint
	
	private Objective activeObjective;
	public GameObject vehicle;
	
	// PlayerControls
	
	private int currentSpeed = 0;
	private string currentGear;
	
	// GUI Elements
	
	public GUISkin newSkin;
	public Texture2D loadingTexture;
	public Texture2D menuBackground128;
	public Texture2D progressBarFull;
	public Texture2D progressBarText;
	
	// Animation Times
	
	public float objCompleteDuration = 4.0f;
	/// <summary>
	/// Fixed-time deadline after which Update hides the objective-complete panel; set by
	/// ObjectiveCompleted.
	/// </summary>
	private float objCompleteTimer;
	
	public float nextObjDuration = 5.0f;
	private string nextObjectiveText;
	private float nextObjTimer;
	
	/// <summary>
	/// Hidden x position of the objective panel; PanelInitialise places the panel here at start.
	/// </summary>
	private int objGUIStartPos = -8;
	/// <summary>
	/// Shown x position; it is not assigned in this class, so it keeps its default of 0 and the
	/// panel slides from x -8 to 0.
	/// </summary>
	private int objGUIEndPos;
	
	private int objGUICurrentPos;
	/// <summary>
	/// Fixed-time end of the current 0.25 s slide; starting at -1 means no slide is running and the
	/// panel is not drawn by OnGUI.
	/// </summary>
	private float objGUIPositionTimer = -1;
	private float objGUIEaseTime = 0.25f;
	
	public float checkpointReachedDuration = 4.0f;
	private float checkpointReachedTimer;
	
	/// <summary>
	/// Fill fraction for ProgressBarGUI, set by UpdateProgressBar and reset to 0 by
	/// ShowProgressBar.
	/// </summary>
	private float progressBarValue = 0;
	
	// Miscellaneous
	
	private int levelCompletedStatus;
	/// <summary>
	/// Run time and stored record passed to LevelCompleted; LevelCompletedGUI compares them to
	/// choose the new-record panel.
	/// </summary>
	private float levelCompletedTime;
	private float levelOldTime;
	
	// State Booleans
	
	private bool pauseGame = false;
	/// <summary>
	/// Cleared by Update while paused, which stops InGameHUD from running.
	/// </summary>
	private bool showHUD = true;
	private bool showMenu = false;
	bool showError = false;
	bool showLevelCompleted = false;
	bool showMessage = false;
	bool showGPSLargeView = false;
	bool showObjComplete = false;
	public bool showObjective = false;
	public bool showNextObjective = false;
	private bool showCheckpointReached = false;
	private bool showProgressBar = false;
	private bool showStopVehicle = false;
	private bool showGameCompleted = false;
		
	// Messages
	
	private string messageHeader = String.Empty;
	
	private string messageBody = String.Empty;
	private	enumErrorMessageType errorType;
	private	string errorMessage = String.Empty;
	private	string objectiveText = String.Empty;
	private int startMessageCurrentStatus = 0;
	private int startMessageNextStatus = 0;
	/// <summary>
	/// Stays at this default when ShowStartMessage finds no completed status to read a record from.
	/// </summary>
	private string startMessageBestTimeString = "N-A";
	private string startMessageNextTimeString = "N-A";

	/// <summary>
	/// Each of these is passed to Language.Get in ErrorGUI, so the value acts as a localisation
	/// lookup key, not as shown text.
	/// </summary>
	public string errorMessageFail = "You've failed the objective!";
	public string errorMessageCrash = "CRASH";
	public string errorMessageOffRoad = "You drove off the road!";
	public string errorMessageTrailerLost = "You've lost your cargo!";
	public string errorMessageMotoringOffence = "BROKE_REG";
	public string errorMessageBuoy = "CRASH";
	public string errorMessageTimeout = "TIME_OVER";
	public string errorMessageAccident = "You've caused an accident!";
	
	// Sounds
	
	public AudioClip clickSound;
	public AudioClip checkpointSound;
	public AudioClip objCompletedSound;
	public AudioClip objFailedSound;
	/// <summary>
	/// Created in Awake only when the matching clip is assigned.
	/// </summary>
	AudioSource clickAS;
	AudioSource checkpointAS;
	AudioSource objCompletedAS;
	AudioSource objFailedAS;

	private int coinAmount = 20;

	/// <summary>
	/// Seconds of HUD drawing counted by InGameHUD; MenuFromIngame adds it to
	/// AdGlobals.timeSinceLastAd.
	/// </summary>
	float tempTime;
	
public GameObject objectivePanel;
UILabel objectiveLabel;

public GameObject missionPanel;
UILabel missionHeader;
UILabel missionBody;
UILabel personalBest;
UILabel recordToBeat;

UISprite starOne;
UISprite starTwo;
UISprite starThree;
UISprite starFour;
UISprite starFive;
UISprite starSix;

public GameObject gameGUIPanel;
	
UILabel damageTxt;
UILabel speedTxt;
UILabel timeTxt;

public GameObject timePanel;
	
//Game Failed Panel
public GameObject taskFailedPanel;
	
UILabel failureMessage;

public GameObject levelCompleteNewPanel;

UISprite compStarOne;
UISprite compStarTwo;
UISprite compStarThree;

public GameObject levelCompleteNoNewPanel;

UILabel lcCurrentTime;
UILabel lcPersonalBest;
UILabel lcNewBestTime;

public GameObject objectiveCompletePanel;

public GameObject stopPanel;

public GameObject checkpointPanel;

public GameObject pauseMenuPanel;

public GameObject gameCompletePanel;

public IAS IASScript;

public Component analyticsScript;

public GameObject gameArrow;
public GameObject arrowTarget;
public string previousButton = string.Empty;

public Texture2D defaultAdTexture;

/// <summary>
/// Side in pixels of the square ad button: about the square root of 15% of the screen area, so
/// 1280x720 gives sqrt(138240), which is 371.
/// </summary>
int screenSize;//size of rectangle slider
bool randomiseAd = true;
/// <summary>
/// Once set, these keep the ad button drawn on every later GUI pass until a result-screen button
/// clears them.
/// </summary>
bool levelCompletedImage = false;
bool levelFailedImage = false;

//Called on the initialisation of the instance
	public virtual void Awake()
	{
		// Looks up the IAS and Analytics objects by scene name and starts fetching a large advert
		// so a texture may be ready by the first result screen.
		GameObject IASFind = GameObject.Find("IAS");
		IASScript = IASFind.GetComponent("IAS") as IAS;
		StartCoroutine(IASScript.GetAdvert(FOG2.Enums.AdSize.l));
		
		GameObject analyticsFind = GameObject.Find("Analytics");
		analyticsScript = analyticsFind.GetComponent("Analytics");
		
		
		gameArrow = GameObject.Find("Arrow");
		// The guide arrow stays hidden until MissionBegin turns it on.
		gameArrow.SetActiveRecursively(false);

		PanelInitialise();
		// Registers this instance in Global and mutes audio; OnGUI turns audio back on at the
		// first pass in which the game is not paused.
		Global.SetInGameGUI(this);
		Global.SetAudioEnabled(false);
		if(clickSound)
		{
			// Each clip gets its own non-looping 2D AudioSource, so the sounds can overlap without
			// cutting each other off.
			clickAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			clickAS.loop = false;
			clickAS.playOnAwake = false;
			clickAS.clip = clickSound;
			clickAS.dopplerLevel = 0.0f;
		}
		if(checkpointSound)
		{
			checkpointAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			checkpointAS.loop = false;
			checkpointAS.playOnAwake = false;
			checkpointAS.clip = checkpointSound;
			checkpointAS.dopplerLevel = 0.0f;
		}
		if(objCompletedSound)
		{
			objCompletedAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			objCompletedAS.loop = false;
			objCompletedAS.playOnAwake = false;
			objCompletedAS.clip = objCompletedSound;
			objCompletedAS.dopplerLevel = 0.0f;
		}
		if(objFailedSound)
		{
			objFailedAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			objFailedAS.loop = false;
			objFailedAS.playOnAwake = false;
			objFailedAS.clip = objFailedSound;
			objFailedAS.dopplerLevel = 0.0f;
		}
	}

/// <summary>
/// Caches NGUI widgets by scene object name and then hides the overlay panels; the lookups come
/// first because GameObject.Find skips inactive objects.
/// </summary>
public virtual void PanelInitialise()
{
	objectiveLabel = GameObject.Find("ObjectiveLabel").GetComponent<UILabel>();
	
	missionHeader = GameObject.Find("MissionHeader").GetComponent<UILabel>();
	missionBody = GameObject.Find("MissionBody").GetComponent<UILabel>();
	personalBest = GameObject.Find("Personal Best").GetComponent<UILabel>();
	recordToBeat = GameObject.Find("Record To Beat").GetComponent<UILabel>();
	
	starOne = GameObject.Find("PB1").GetComponent<UISprite>();
	starTwo = GameObject.Find("PB2").GetComponent<UISprite>();
	starThree = GameObject.Find("PB3").GetComponent<UISprite>();
	
	starFour = GameObject.Find("RTB1").GetComponent<UISprite>();
	starFive = GameObject.Find("RTB2").GetComponent<UISprite>();
	starSix = GameObject.Find("RTB3").GetComponent<UISprite>();
	
	damageTxt = GameObject.Find("DamageLbl").GetComponent<UILabel>();
	timeTxt = GameObject.Find("TimeLabel").GetComponent<UILabel>();
	speedTxt = GameObject.Find("SpeedLbl").GetComponent<UILabel>();
	
	compStarOne = GameObject.Find("LC1").GetComponent<UISprite>();
	compStarTwo = GameObject.Find("LC2").GetComponent<UISprite>();
	compStarThree = GameObject.Find("LC3").GetComponent<UISprite>();
	
	lcNewBestTime = GameObject.Find("New Best Time").GetComponent<UILabel>();
	lcCurrentTime = GameObject.Find("Current Time").GetComponent<UILabel>();
	lcPersonalBest = GameObject.Find("LC Personal Best").GetComponent<UILabel>();
	
	failureMessage = GameObject.Find("FailureMessage").GetComponent<UILabel>();
	
	NGUITools.SetActive(gameGUIPanel,false);
	NGUITools.SetActive(taskFailedPanel,false);
	NGUITools.SetActive(levelCompleteNewPanel,false);
	NGUITools.SetActive(levelCompleteNoNewPanel,false);
	NGUITools.SetActive(timePanel,false);
	NGUITools.SetActive(checkpointPanel,false);
	NGUITools.SetActive(pauseMenuPanel,false);
	NGUITools.SetActive(gameCompletePanel,false);
	NGUITools.SetActive(objectiveCompletePanel,false);
	NGUITools.SetActive(stopPanel,false);
	
	// Parks the objective panel at its hidden x before any slide runs.
	Vector3 panelPosition = objectivePanel.transform.position;
	panelPosition.x = objGUIStartPos;
	objectivePanel.transform.position = panelPosition;
}
	
	// Called before the first frame
	public virtual void Start()
	{
		// Stores the ad button size once, from the resolution at start.
		screenSize = (int)Mathf.Sqrt(Screen.width * Screen.height * 0.15f);

		// Find and Set the player vehicle
		if(!vehicle) vehicle = GameObject.FindGameObjectWithTag("Player");
	}

	// Called every frame
	public virtual void Update() 
	{
		//Open the pause menu
		if (Input.GetKeyDown(KeyCode.Escape) && showError == false && showLevelCompleted == false && showMessage == false)
		{
			// Escape toggles the pause menu, but not while a failure, result or start message is
			// up.
			showMenu = !showMenu;
			pauseGame =	showMenu;
		}
		
		//Show the objective panel while the tab key is down
		if (Input.GetKey(KeyCode.Tab) && showError == false && showLevelCompleted == false && showMessage == false && showMenu == false && showObjective == false && showNextObjective == false) 
		{	
			// Tab peeks at the objective only when no other overlay or objective slide is showing.
			showObjective = true;
			//if the background timer isnt running play the start from less that 0 behaviour else normal behaviour
			if(objGUIPositionTimer < Time.fixedTime)
			{
				// With no slide running, a fresh slide starts from the hidden position.
				objGUIPositionTimer = Time.fixedTime + objGUIEaseTime;
				objGUICurrentPos = objGUIStartPos;
			}
			else
			{
				// A slide is still running, so the remaining time r becomes the elapsed time and
				// the panel reverses from where it is: 0.1 s into a 0.25 s hide, r is 0.15 and the
				// new deadline is now + 0.1, which is 60% of the way out.
				objGUIPositionTimer =  Time.fixedTime + (objGUIEaseTime - (objGUIPositionTimer -  Time.fixedTime));
			}
		}
		//hide the panel when the tab key is released
		else if (!Input.GetKey(KeyCode.Tab) && showObjective) 
		{
			showObjective = false;
			
			//if the background timer isnt running play the end from back to front behaviour else normal behaviour
			if(objGUIPositionTimer < Time.fixedTime)
			{
				objGUIPositionTimer = Time.fixedTime + objGUIEaseTime;
				objGUICurrentPos = objGUIEndPos;
			}
			else
			{
				objGUIPositionTimer = Time.fixedTime + (objGUIEaseTime - (objGUIPositionTimer - Time.fixedTime));
			}
		}
		
		
		//pause the game and disable the minimap while a menu is open
		if(pauseGame)
		{
			// The pause is reapplied every frame from pauseGame, so setting pauseGame anywhere
			// takes effect on the next Update.
			showHUD = false;
			Global.PauseGame(true);
			// The minimap camera stops rendering while paused.
			if(Global.GetMinimap()) ((Camera)Global.GetMinimap().gameObject.GetComponent(typeof(Camera))).enabled = false;
		}else
		{
			showHUD = true;
			Global.PauseGame(false);
			if(Global.GetMinimap()) ((Camera)Global.GetMinimap().gameObject.GetComponent(typeof(Camera))).enabled = true;
		}		
		
		
		//hide any in game notifications when they should dissapear
		if(showObjComplete == true && objCompleteTimer < Time.fixedTime)
		{
			// Timed notifications are hidden once their fixed-time deadline passes.
			showObjComplete = false;
			NGUITools.SetActive(objectiveCompletePanel,false);
		}
		if(showCheckpointReached == true && checkpointReachedTimer < Time.fixedTime)
		{
			showCheckpointReached = false;
			NGUITools.SetActive(checkpointPanel,false);
		}
		
		//perform the objective and next objective panel pop animations while  displaying them
		if(showObjective || showNextObjective)
		{
			// The lerp factor is the elapsed part of the 0.25 s slide: 0 at the start and 1 at the
			// deadline; Mathf.Lerp clamps it, so after the deadline the panel stays at the end
			// position.
			objGUICurrentPos = (int)Mathf.Lerp(objGUIStartPos, objGUIEndPos, (objGUIEaseTime - (objGUIPositionTimer - Time.fixedTime))/objGUIEaseTime);
		}else
		//perform the hide animation when required
		{
			if(objGUIPositionTimer > Time.fixedTime)
			{
				// The same factor runs in reverse, from shown to hidden, only while a hide slide
				// is still running.
				objGUICurrentPos = (int)Mathf.Lerp(objGUIEndPos, objGUIStartPos, (objGUIEaseTime - (objGUIPositionTimer - Time.fixedTime))/objGUIEaseTime);
			}
		}
		
		//end the next objective dispaly after its duration
		if(showNextObjective == true && nextObjTimer < Time.fixedTime)
		{
			// When the next-objective display ends, a new 0.25 s deadline starts the hide slide.
			showNextObjective = false;
			objGUIPositionTimer = Time.fixedTime + objGUIEaseTime;
		}
		
		if(gameArrow.active && arrowTarget)
		{
			// Points the arrow at the marker, then zeroes the x and z quaternion components,
			// leaving the y and w components, which turn it about the vertical axis, so it stays
			// level.
			gameArrow.transform.LookAt(arrowTarget.transform);
			Quaternion arrowRotation = gameArrow.transform.rotation;
			arrowRotation.x = 0;
			gameArrow.transform.rotation = arrowRotation;
			arrowRotation = gameArrow.transform.rotation;
			arrowRotation.z = 0;
			gameArrow.transform.rotation = arrowRotation;
		}
	}
	
	/// <summary>
	/// On losing focus this opens the pause menu state; the Global.PauseGame(false) call here is
	/// overridden by the next Update, because pauseGame is now true.
	/// </summary>
	public virtual void OnApplicationFocus(bool focus)
	{
		if(!focus)
		{
			showMenu = true;
			pauseGame = true;
			Global.PauseGame(false);
		}
	}

	// Called every frame (Used for GUI)
	public virtual void OnGUI()
	{
		// Audio stays muted from Awake until the first GUI pass in which the game is not paused.
		if(!Global.IsAudioEnabled() && !Global.IsPaused()) Global.SetAudioEnabled(true);
		
		// Sets the GUI skin to be used for all GUI Elements
		GUI.skin = newSkin;
		
		// Branches are checked in priority order: loading screen, then failure, then level
		// complete, then the normal HUD and overlays.
		if(loadingLevel)
		{
			GUI.BeginGroup(new Rect(0, 0, Screen.width, Screen.height));
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), String.Empty);
			GUI.DrawTexture(new Rect(0, Screen.height/2 - loadingTexture.height/2, Screen.width, loadingTexture.height), menuBackground128);
			GUI.Label(new Rect(0, Screen.height/2 - loadingTexture.height/2, Screen.width, loadingTexture.height), Language.Get("LOADING"), "Loading");
			GUI.EndGroup();
		}
		else if(showError)
		{
			// showError and showLevelCompleted are one-shot triggers: the NGUI panel is activated
			// once and stays up after the flag is cleared, while the ad flag keeps the ad button
			// drawn.
			levelFailedImage = true;
			ErrorGUI();
			showError = false;
		}
		else if(showLevelCompleted)
		{
			// The completion screen also hides the guide arrow.
			levelCompletedImage = true;
			
			gameArrow.SetActiveRecursively(false);
			
			LevelCompletedGUI();
			showLevelCompleted = false;
		}
		else
		{
			//draw the level completed button texture if a level has been completed
		if(levelCompletedImage)
	{
		// A GUI.Button returns true on the pass where it is clicked, which opens the loaded
		// advert's URL; without a loaded texture, the default texture and fixed store page are
		// used.
		if(IASScript.LoadedAdTexture)
			{
				if(GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.52f - screenSize * 0.5f, screenSize, screenSize), IASScript.LoadedAdTexture))
				{
					Application.OpenURL(IASScript.LoadedAdInfo.AdUrl);
				}
			}
		else
			{
					if(GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.52f - screenSize * 0.5f, screenSize, screenSize), defaultAdTexture))
				{
					Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
				}
			}
	}
		
		//draw the level failed button texture if the level failed has displayed
		if(levelFailedImage)
	{
		if(IASScript.LoadedAdTexture)
			{
				if(GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.52f - screenSize * 0.5f, screenSize, screenSize), IASScript.LoadedAdTexture))
				{
					Application.OpenURL(IASScript.LoadedAdInfo.AdUrl);
				}
			}
		else
			{
					if(GUI.Button(new Rect(Screen.width * 0.01f, Screen.height * 0.52f - screenSize * 0.5f, screenSize, screenSize), defaultAdTexture))
				{
					Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
				}
			}
	}

			// Like the failure and completion branches, the game-complete panel is triggered once
			// and the flag is cleared.
			if(showGameCompleted)
			{
				gameArrow.SetActiveRecursively(false);
					
				GameCompletedGUI();
				showGameCompleted = false;
			}
			else
			{
				if(showHUD) InGameHUD();
				// The menu ad button is drawn only while no failure, result or start message is
				// pending.
				if(showMenu && showError == false && showLevelCompleted == false && showMessage == false) MenuGUI();
				
				//Show Objective GUI under normal circumstances
				if(showObjective || showNextObjective ||  objGUIPositionTimer > Time.fixedTime)
				{
					// The objective panel is moved while showing or while a hide slide runs, but
					// not under another overlay.
					if(showMenu == false && showError == false && showLevelCompleted == false && showMessage == false)
					{
						if(showObjective) ObjectiveGUI();
						else NextObjectiveGUI();
					}
				}
				
				// Show custom error messages
				if (showMessage) MessageGUI();
				if (showMenu == false && showCheckpointReached) CheckpointReachedGUI();
				// Show when the objective has been completed
				if (showMenu == false && showObjComplete) ObjCompleteGUI();
				
				if (showMenu == false && showProgressBar) ProgressBarGUI();
				
				// When not shown, the stop panel is hidden only if it is active, so the NGUI call
				// is skipped on most frames.
				if (showMenu == false && showStopVehicle) StopVehicleGUI();
				else if(NGUITools.GetActive(stopPanel))NGUITools.SetActive(stopPanel,false);
			}
		}
	}
	
	/// <summary>
	/// Opens the pause menu, fetching a fresh advert for its ad button; Update applies the pause on
	/// the next frame.
	/// </summary>
	public virtual void PauseScreen()
	{
		StartCoroutine(IASScript.GetAdvert(FOG2.Enums.AdSize.l));
		
		clickAS.Play();
		
		showMenu = true;
		pauseGame = true;
		
		NGUITools.SetActive(pauseMenuPanel,true);
	}
	
	/// <summary>
	/// Fills the speed, damage and, for timed objectives, remaining-time labels from the vehicle
	/// components on each GUI pass.
	/// </summary>
	void InGameHUD()
	{
		// Math.Round rounds halves to the even neighbour, so 42.5 mph shows as 42.
		speedTxt.text = Math.Round(((Vehicle)vehicle.GetComponent(typeof(Vehicle))).currentSpeedMPH).ToString() + "\t" + Language.Get("MPH");
		damageTxt.text = Language.Get("DAMAGE") + ": " + ((PlayerControls)vehicle.GetComponent(typeof(PlayerControls))).damagePercentage.ToString();
		// The remaining time is the objective's fixed-time deadline minus the current fixed time.
		if(activeObjective && activeObjective.hasTimeLimit) timeTxt.text = ConvertToTimeString(activeObjective.timer - Time.fixedTime);
		
		// OnGUI runs for layout, input and repaint events, so the time is counted on the repaint
		// pass alone, once a frame.
		if(Event.current.type == EventType.Repaint) tempTime += Time.deltaTime;
		
	}
	
	void TakeCoins(int amount)
	{
	}
	
	
	void OnCoinsUsed(bool success)
	{
		if (success)
		{
			Debug.Log("Coins spend.");
		}
		else
		{
			Debug.Log("Coins not spend");
		}
	}
	
	
	
	/// <summary>
	/// Swaps the HUD for the failure panel and shows the localised text chosen by ErrorMessage.
	/// </summary>
	void ErrorGUI()
	{
		NGUITools.SetActive(taskFailedPanel,true);
		NGUITools.SetActive(gameGUIPanel,false);
		if(timePanel) NGUITools.SetActive(timePanel,false);
		
		// errorMessage is a key, and Language.Get turns it into the shown text.
		failureMessage.text = Language.Get(errorMessage);
	}
	
	
	
	/// <summary>
	/// Result-screen buttons share one pattern: clear the ad-image flags, click, record the button
	/// name, then either show a ready interstitial or run buttonResponses immediately.
	/// </summary>
	public virtual void RestartButton()
	{
		bool b = true;
		levelCompletedImage = false;
	levelFailedImage = false;
	
		clickAS.Play();
		
		// Set before branching, because buttonResponses picks the action from previousButton; on
		// the ad path this method does not call buttonResponses.
		previousButton = "RestartButton";
		
		if(AdGlobals.adReady == b)
		{
			Debug.Log("TIMETOSHOWAD");
			AdmobAd.Instance().ShowInterstitialAd();
			AdGlobals.adReady = false;
		}else
		{
			buttonResponses();
		}
	}
	
	/// <summary>
	/// Shows a ready interstitial and marks it used, without any follow-up action.
	/// </summary>
	public virtual void showAd()
	{
		bool b = true;
		if(AdGlobals.adReady == b)
		{
			AdmobAd.Instance().ShowInterstitialAd();
			AdGlobals.adReady=false;
		}
	}	
	
	public virtual void NextObjectiveBut()
	{
		bool b = true;
		levelCompletedImage = false;
		clickAS.Play();
		
		previousButton = "NextObjectiveBut";
		
		if(AdGlobals.adReady == b)
		{
			Debug.Log("TIMETOSHOWAD");
			AdmobAd.Instance().ShowInterstitialAd();
			AdGlobals.adReady=false;
		}else
		{
			buttonResponses();
		}
	}
	
	/// <summary>
	/// Continue from the mission whose index is 12 opens the game-complete panel directly, with no
	/// ad and no level change.
	/// </summary>
	public virtual void ContinueBut()
	{
		
		bool b = true;
		
		levelCompletedImage = false;
		
		clickAS.Play();
		
		previousButton = "ContinueBut";
		
		if(Global.GetCurrentMission() != 12)
		{
			if(AdGlobals.adReady == b)
			{
				Debug.Log("TIMETOSHOWAD");
				AdmobAd.Instance().ShowInterstitialAd();
				AdGlobals.adReady = false;
			}else
			{
				buttonResponses();
			}
		}
		else
		{
			GameCompletedGUI();
		}
	}
	
	public virtual void WinToMain()
	{
		bool b = true;
		levelCompletedImage = false;
		clickAS.Play();
		previousButton = "WinToMain";
		
		if(AdGlobals.adReady == b)
		{
			Debug.Log("TIMETOSHOWAD");
			AdmobAd.Instance().ShowInterstitialAd();
			AdGlobals.adReady = false;
		}else
		{
			buttonResponses();
		}
	}
	
	public virtual void WinToReplay()
	{
		bool b = true;
		levelCompletedImage = false;
		clickAS.Play();
		
		previousButton = "WinToReplay";
		
		
		if(AdGlobals.adReady == b)
		{
			Debug.Log("TIMETOSHOWAD");
			AdmobAd.Instance().ShowInterstitialAd();
			AdGlobals.adReady = false;
		}else
		{
			buttonResponses();
		}
	}
	
	/// <summary>
	/// Runs the action for the last result-screen button, read from previousButton; an unrecognised
	/// or empty name does nothing.
	/// </summary>
	public virtual void buttonResponses()
	{
		String button = previousButton;
		if (button == "RestartButton") 
		{
			LoadLevel(Application.loadedLevel);
		}
		else if (button == "NextObjectiveBut")
		{
			
			Debug.Log("Is the game completed: " + Global.IsGameCompleted());
			Debug.Log("Has the end screen been shown: " + Global.IsEndScreenShown());
			// The end screen is shown once: after SetEndScreenShown(true), later presses fall
			// through to the advance branch.
			if(Global.IsGameCompleted() && !Global.IsEndScreenShown())
				{
					Debug.Log("TIME SINCE LAST AD:" + AdGlobals.timeSinceLastAd);
					Global.SetEndScreenShown(true);
					showGameCompleted = true;
					showLevelCompleted = false;
				}
				else if(Global.GetCurrentMission() < Global.missionStatus.Length - 1)
				{
					Debug.Log("TIME SINCE LAST AD:" + AdGlobals.timeSinceLastAd);
					clickAS.Play();
					showLevelCompleted = false;
					// Advances only while the mission index is below the last one: with five
					// entries, missions 0 to 3 load the next mission, and mission 4 does nothing
					// here.
					Global.SetCurrentMission(Global.GetCurrentMission() + 1);
					LoadLevel(Global.missionLevelID[Global.GetCurrentMission()]);
				}
		}
		else if (button == "ContinueBut")
		{
			Debug.Log("Is the game completed: " + Global.IsGameCompleted());
			Debug.Log("Has the end screen been shown: " + Global.IsEndScreenShown());
				if(Global.IsGameCompleted() && !Global.IsEndScreenShown())
				{
					Debug.Log("TIME SINCE LAST AD:" + AdGlobals.timeSinceLastAd);
					Global.SetEndScreenShown(true);
					showGameCompleted = true;
					showLevelCompleted = false;
				}
				else if(Global.GetCurrentMission() < Global.missionStatus.Length - 1)
				{
					Debug.Log("TIME SINCE LAST AD:" + AdGlobals.timeSinceLastAd);
					clickAS.Play();
					showLevelCompleted = false;
					Global.SetCurrentMission(Global.GetCurrentMission() + 1);
					LoadLevel(Global.missionLevelID[Global.GetCurrentMission()]);
				}
		}
		
		else if (button == "WinToMain") 
		{
			clickAS.Play();
			LoadLevel(0);
		}
		else if (button == "WinToReplay") 
		{
			LoadLevel(Global.missionLevelID[Global.GetCurrentMission()]);
		}
	}
	
	/// <summary>
	/// Draws the ad button and picks the result panel: a stored time of 0 or one slower than this
	/// run counts as a new record.
	/// </summary>
	void LevelCompletedGUI()
	{
		if(IASScript.LoadedAdTexture)
			{
				if(GUI.Button(new Rect(Screen.width * 0.05f, Screen.height * 0.48f - screenSize * 0.5f, screenSize, screenSize), IASScript.LoadedAdTexture))
				{
					Application.OpenURL(IASScript.LoadedAdInfo.AdUrl);
				}
			}
		else
			{
					if(GUI.Button(new Rect(Screen.width * 0.05f, Screen.height * 0.48f - screenSize * 0.5f, screenSize, screenSize), defaultAdTexture))
				{
					Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
				}
			}
		String oldTime = ConvertToTimeString(levelOldTime);
		String newTime = ConvertToTimeString(levelCompletedTime);
		
		NGUITools.SetActive(gameGUIPanel,false);
		if(timePanel) NGUITools.SetActive(timePanel,false);
		
		
		// For example, an old time of 95 s and a new time of 88 s gives the new-record panel with
		// stars; 80 s and 88 s shows both times instead.
		if(levelOldTime > levelCompletedTime || levelOldTime == 0)
		{
			NGUITools.SetActive(levelCompleteNewPanel,true);
			
			// The >= checks rely on the status constants rising from one star to three, so a
			// three-star status lights all three sprites.
			if(levelCompletedStatus >= Global.LEVEL_STATUS_1_STAR) compStarOne.spriteName = "star";
			if(levelCompletedStatus >= Global.LEVEL_STATUS_2_STARS) compStarTwo.spriteName = "star";
			if(levelCompletedStatus >= Global.LEVEL_STATUS_3_STARS) compStarThree.spriteName = "star";
			
			lcNewBestTime.text = newTime;
		}else
		{
			NGUITools.SetActive(levelCompleteNoNewPanel,true);
			
			lcCurrentTime.text = newTime;
			lcPersonalBest.text = oldTime;
		}
		
			
	}
	
	/// <summary>
	/// Closes the pause menu and restores the timer panel that MenuGUI hid for timed objectives.
	/// </summary>
	public virtual void CloseMenu()
	{
		showMenu = false;
		pauseGame = false;
		
		clickAS.Play();
		
		if(activeObjective && activeObjective.hasTimeLimit) NGUITools.SetActive(timePanel,true);
		
		NGUITools.SetActive(pauseMenuPanel,false);
	}
	
	
	
	public virtual void MenuFromIngame()
	{
		// Adds the HUD time counted so far to the shared ad timer before leaving for level index
		// 0.
		AdGlobals.timeSinceLastAd += tempTime;
		Debug.Log("TIME SINCE LAST AD:" + AdGlobals.timeSinceLastAd);
		clickAS.Play();
		LoadLevel(0);
	}
	
	/// <summary>
	/// Runs on each GUI pass while the menu is open: it keeps the timer panel hidden and draws the
	/// ad button.
	/// </summary>
	void MenuGUI()
	{	
		if(activeObjective && activeObjective.hasTimeLimit) NGUITools.SetActive(timePanel,false);
		
		if(IASScript.LoadedAdTexture)
			{
				if(GUI.Button(new Rect(Screen.width * 0.05f, Screen.height * 0.48f - screenSize * 0.5f, screenSize, screenSize), IASScript.LoadedAdTexture))
				{
					Application.OpenURL(IASScript.LoadedAdInfo.AdUrl);
				}
			}
		else
			{
					if(GUI.Button(new Rect(Screen.width * 0.05f, Screen.height * 0.48f - screenSize * 0.5f, screenSize, screenSize), defaultAdTexture))
				{
					Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
				}
			}
	}
	
	
	/// <summary>
	/// Fills the mission briefing labels from ShowStartMessage's fields and lights the current and
	/// next star rows.
	/// </summary>
	void MessageGUI()
	{	
		NGUITools.SetActive(timePanel,false);
		
		missionHeader.text = messageHeader;
		missionBody.text = messageBody;
		personalBest.text = startMessageBestTimeString;
		recordToBeat.text = startMessageNextTimeString;
		
		if(IASScript.LoadedAdTexture)
			{
				if(GUI.Button(new Rect(Screen.width * 0.025f, Screen.height * 0.48f - screenSize * 0.5f, screenSize, screenSize), IASScript.LoadedAdTexture))
				{
					Application.OpenURL(IASScript.LoadedAdInfo.AdUrl);
				}
			}
		else
			{
					if(GUI.Button(new Rect(Screen.width * 0.025f, Screen.height * 0.48f - screenSize * 0.5f, screenSize, screenSize), defaultAdTexture))
				{
					Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
				}
			}

		// The first row shows the stars already earned and the second the stars the record-to-beat
		// time would give.
		if(startMessageCurrentStatus >= Global.LEVEL_STATUS_1_STAR) starOne.spriteName = "star";
		if(startMessageCurrentStatus >= Global.LEVEL_STATUS_2_STARS) starTwo.spriteName = "star";
		if(startMessageCurrentStatus >= Global.LEVEL_STATUS_3_STARS) starThree.spriteName = "star";
		
		if(startMessageNextStatus >= Global.LEVEL_STATUS_1_STAR) starFour.spriteName = "star";
		if(startMessageNextStatus >= Global.LEVEL_STATUS_2_STARS) starFive.spriteName = "star";
		if(startMessageNextStatus >= Global.LEVEL_STATUS_3_STARS) starSix.spriteName = "star";
	}
	
	/// <summary>
	/// Starts play after the briefing: it preloads an interstitial, unpauses, starts the level
	/// timer and shows the objective for nextObjDuration.
	/// </summary>
	public virtual void MissionBegin()
	{
		Debug.Log("AD TO BE LOADED");
		AdmobAd.Instance().LoadInterstitialAd(true);
		messageBody = String.Empty;
		showMessage = false;
		pauseGame = false;
		showMenu = false;
		
		// The level timer is started only when a mission controller is registered.
		if(Global.GetMissionController()) Global.GetMissionController().StartLevelTimer();
		showNextObjective = true;
		objGUIPositionTimer = Time.fixedTime + objGUIEaseTime;
		nextObjTimer = Time.fixedTime + nextObjDuration;
			
			
		NGUITools.SetActive(missionPanel,false);
		NGUITools.SetActive(gameGUIPanel,true);
		if(activeObjective && activeObjective.hasTimeLimit) NGUITools.SetActive(timePanel,true);
		
		gameArrow.SetActiveRecursively(true);
		// The arrow's target is looked up by name; CheckpointReachedGUI looks it up again, so it
		// follows a newly placed marker.
		arrowTarget = GameObject.Find("Marker");
	}
	
	void ObjCompleteGUI()
	{
		NGUITools.SetActive(objectiveCompletePanel,true);
	}
	/// <summary>
	/// Both objective variants only move the panel to the x that Update computed.
	/// </summary>
	void NextObjectiveGUI()
	{
		Vector3 panelPosition = objectivePanel.transform.position;
		panelPosition.x = objGUICurrentPos;
		objectivePanel.transform.position = panelPosition;
	}
	void ObjectiveGUI()
	{
		Vector3 panelPosition = objectivePanel.transform.position;
		panelPosition.x = objGUICurrentPos;
		objectivePanel.transform.position = panelPosition;
	}
	
	/// <summary>
	/// The marker is looked up again on every pass while the checkpoint notice shows.
	/// </summary>
	void CheckpointReachedGUI()
	{
		NGUITools.SetActive(checkpointPanel,true);
		arrowTarget = GameObject.Find("Marker");
	}
	
	/// <summary>
	/// Draws a 512x64 bar group centred 100 px above the screen centre, with the caption in the top
	/// half and the fill in the bottom half.
	/// </summary>
	void ProgressBarGUI()
	{
		int w = 512;
		int h = 64;
		
		GUI.BeginGroup(new Rect(Screen.width/2 - w/2, Screen.height/2 - h/2 - 100, w, h));
		GUI.DrawTexture(new Rect(w/2- progressBarText.width/2, 0, progressBarText.width, progressBarText.height), progressBarText);
		
		GUI.Box(new Rect(0, h/2, w, h/2), String.Empty);
		// The fill starts 2 px in and spans w * value - 2, so a value of 0.5 gives 254 px.
		GUI.DrawTexture(new Rect(2, h/2, w * progressBarValue -2, progressBarFull.height), progressBarFull);
		GUI.EndGroup();
	}
	
	void StopVehicleGUI()
	{
		NGUITools.SetActive(stopPanel,true);
	}
	
	/// <summary>
	/// Shows the final panel and hides both level-complete panels under it.
	/// </summary>
	void GameCompletedGUI()
	{
		NGUITools.SetActive(gameCompletePanel,true);
		if(levelCompleteNewPanel) NGUITools.SetActive(levelCompleteNewPanel,false);
		if(levelCompleteNoNewPanel) NGUITools.SetActive(levelCompleteNoNewPanel,false);
	}

	// Show GUI with start message
	public virtual void ShowStartMessage(string header, string message)
	{
		pauseGame = true;
		showMessage = true;
		messageHeader = header;
		messageBody = message;
		
		// Pauses the game and works out the record and next target for the briefing from the
		// stored status of the current mission.
		int currentStatus = Global.GetMissionStatus(Global.GetCurrentMission());
		startMessageCurrentStatus = currentStatus;
		
		// The best time is read only for statuses at or above the no-stars one; below that the
		// string keeps its last value, which starts as N-A.
		if(currentStatus >= Global.LEVEL_STATUS_NO_STARS) startMessageBestTimeString = ConvertToTimeString(Global.GetMissionRecord(Global.GetCurrentMission()));
		
		if (currentStatus == Global.LEVEL_STATUS_NOT_COMPLETED)
		{
			startMessageNextStatus = Global.LEVEL_STATUS_1_STAR;
			startMessageNextTimeString = ConvertToTimeString(Global.GetMissionController().levelTime1Star);
		}
		else if (currentStatus == Global.LEVEL_STATUS_NO_STARS)
		{
			startMessageNextStatus = Global.LEVEL_STATUS_1_STAR;
			startMessageNextTimeString = ConvertToTimeString(Global.GetMissionController().levelTime1Star);
		}
		else if (currentStatus == Global.LEVEL_STATUS_1_STAR)
		{
			startMessageNextStatus = Global.LEVEL_STATUS_2_STARS;
			startMessageNextTimeString = ConvertToTimeString(Global.GetMissionController().levelTime2Stars);
		}
		else if (currentStatus == Global.LEVEL_STATUS_2_STARS)
		{
			startMessageNextStatus = Global.LEVEL_STATUS_3_STARS;
			startMessageNextTimeString = ConvertToTimeString(Global.GetMissionController().levelTime3Stars);
		}
		else if (currentStatus == Global.LEVEL_STATUS_3_STARS)
		{
			// At three stars there is no higher target, so the next time string is left unchanged.
			startMessageNextStatus = Global.LEVEL_STATUS_3_STARS;
		}
		else
		{
			startMessageNextStatus = Global.LEVEL_STATUS_1_STAR;
			startMessageNextTimeString = ConvertToTimeString(Global.GetMissionController().levelTime1Star);
		}
	}
	
	// Show GUI with error message
	public virtual void ErrorMessage(enumErrorMessageType type)
	{
		// The failure position goes to analytics before the duplicate check, so every call is
		// reported.
		analyticsScript.SendMessage("HeatMapPlayerFail", vehicle.gameObject.transform.position);
		
		// Later calls are ignored only until OnGUI clears showError after showing the panel.
		if (showError) return;
		
		errorType = type;

		// Load Appropriate Error Message
		switch (errorType)
		{
		case enumErrorMessageType.Crash:
			errorMessage = errorMessageCrash;
			break;

		case enumErrorMessageType.OffRoad:
			errorMessage = errorMessageOffRoad;
			break;
			
		case enumErrorMessageType.Offence:
			errorMessage = errorMessageMotoringOffence;
			break;
			
		case enumErrorMessageType.Buoy:
			errorMessage = errorMessageBuoy;
			break;
			
		case enumErrorMessageType.TimeOut:
			errorMessage = errorMessageTimeout;
			break;
			
		case enumErrorMessageType.Accident:
			errorMessage = errorMessageAccident;
			break;
			
		default:
			errorMessage = errorMessageFail;
			break;
		}
		
		objFailedAS.Play();
		
		pauseGame = true;
		showError = true;
	}
	
	/// <summary>
	/// Sets the objective text and starts the slide with both flags; the next Update clears
	/// showObjective unless Tab is held, and showNextObjective keeps the panel out until
	/// nextObjDuration ends.
	/// </summary>
	public virtual void SetObjectiveText(string text)
	{
		showNextObjective = true;
		showObjective = true;
		objGUIPositionTimer = Time.fixedTime + objGUIEaseTime;
		nextObjTimer = Time.fixedTime + nextObjDuration;
		
		objectiveText = text;
		objectiveLabel.text = objectiveText;
	}
	
	/// <summary>
	/// Shows the checkpoint notice for checkpointReachedDuration seconds of fixed time and plays
	/// its sound.
	/// </summary>
	public virtual void CheckpointReached()
	{
		showCheckpointReached = true;
		checkpointReachedTimer = Time.fixedTime + checkpointReachedDuration;
		checkpointAS.Play();
	}
	
	/// <summary>
	/// Plays the completion sound and shows the notice for objCompleteDuration seconds.
	/// </summary>
	public virtual void ObjectiveCompleted(string nextObjText)
	{
		objCompletedAS.Play();
		showObjComplete = true;
		objCompleteTimer = Time.fixedTime + objCompleteDuration;
	}
	
	/// <summary>
	/// Records the result for LevelCompletedGUI, pauses and fetches a fresh advert; OnGUI shows the
	/// panel on its next pass.
	/// </summary>
	public virtual void LevelCompleted(int s, float oldTime, float t)
	{
		StartCoroutine(IASScript.GetAdvert(FOG2.Enums.AdSize.l));
		
		objCompletedAS.Play();
		pauseGame = true;
		levelCompletedStatus = s;
		levelCompletedTime = t;
		levelOldTime = oldTime;
		showLevelCompleted = true;
	}
	
	// Loads the level
	public virtual void LoadLevel(int levelID)
	{
		// loadingLevel makes every later OnGUI pass draw only the loading overlay until the scene
		// changes.
		loadingLevel = true;
		Application.LoadLevel(levelID);
	}
	
	/// <summary>
	/// Each show or hide restarts the bar at zero.
	/// </summary>
	public virtual void ShowProgressBar(bool show)
	{
		showProgressBar = show;
		progressBarValue = 0;
	}
	
	public virtual void UpdateProgressBar(float val)
	{
		progressBarValue = val;
	}
	
	public virtual void ShowStopVehicle(bool show)
	{
		showStopVehicle = show;
	}
	
	/// <summary>
	/// The timer panel is shown only for an objective with a time limit, and is hidden when the
	/// objective is null.
	/// </summary>
	public virtual void SetActiveObjective(Objective o)
	{
		activeObjective = o;
		if(activeObjective && activeObjective.hasTimeLimit) NGUITools.SetActive(timePanel,true);
		else NGUITools.SetActive(timePanel,false);
	}
	
	/// <summary>
	/// Formats seconds as zero-padded mm:ss, truncating fractions: 125.7 gives 2 minutes and 5
	/// seconds, so 02:05.
	/// </summary>
	public virtual string ConvertToTimeString(float t)
	{
		int minutes = (int)(t/60);
		int seconds = (int)(t%60);
	
		string minStr = null;
		string secStr = null;
	
		// Only values under 10 get padding, so 6000 s shows as 100:00.
		if (minutes < 10) minStr = "0" + minutes;
		else minStr = "" + minutes;
	
		if (seconds < 10) secStr = "0" + seconds;
		else secStr = "" + seconds;
	
		return minStr + ":" + secStr;
	}
	
	public virtual void Main()
	{
	}
}
