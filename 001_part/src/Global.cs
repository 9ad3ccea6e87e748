/*
 * Holds static game state shared across scenes: references that scene objects register through
 * setters and read through getters, per-mission status and best times, pause and audio flags, and
 * player settings. Mission progress and settings are written to PlayerPrefs as they change. The
 * component instance only keeps its GameObject alive across scene loads, while every field is
 * static and exists independently of any instance.
 */
using UnityEngine;

[AddComponentMenu("Harbor Forge/Gamelogic/Global Variables")]
[System.Serializable]
public class Global : MonoBehaviour {

	//-------------------------------------
	// GLOBAL
	//-------------------------------------
	[System.NonSerialized]
	public static bool			introPlayed;

	/// <summary>
	/// Null until SetPlayer registers a player; GetPlayer returns it unchanged.
	/// </summary>
	[System.NonSerialized]
	public	static GameObject	player;
	[System.NonSerialized]
	public	static Minimap		minimap;
	[System.NonSerialized]
	public	static GameObject	currentVehicle;

	[System.NonSerialized]
	public static LevelController	levelController;
	[System.NonSerialized]
	public static MissionController	currentMission;
	
	[System.NonSerialized]
	public static VehicleManager	vehicleManager;
	[System.NonSerialized]
	public static PedestrianManager	pedestrianManager;
	[System.NonSerialized]
	public static InGameGUI			ingameGUI;

	/// <summary>
	/// PauseGame compares against this flag to ignore repeated requests for the same state.
	/// </summary>
	[System.NonSerialized]
	public static bool				gamePaused;
	[System.NonSerialized]
	public static bool				audioEnabled = true;
	

	//-------------------------------------
	// MISSIONS
	//-------------------------------------
	[System.NonSerialized]
	public	static int	LEVEL_STATUS_NOT_COMPLETED				= 0;
	/// <summary>
	/// Status codes stored in missionStatus: 0 means not completed, and CheckGameCompleted treats
	/// any other value as completed, with higher codes standing for more stars.
	/// </summary>
	[System.NonSerialized]
	public	static int	LEVEL_STATUS_NO_STARS					= 1;
	[System.NonSerialized]
	public	static int	LEVEL_STATUS_1_STAR						= 2;
	[System.NonSerialized]
	public	static int	LEVEL_STATUS_2_STARS					= 3;
	[System.NonSerialized]
	public	static int	LEVEL_STATUS_3_STARS					= 4;
	
	[System.NonSerialized]
	public static int MINIMAP_ICON_GREEN						= 0;
	[System.NonSerialized]
	public static int MINIMAP_ICON_RED							= 1;
	[System.NonSerialized]
	public static int MINIMAP_ICON_FLAG							= 2;
	
	[System.NonSerialized]
	public	static int 		currentMissionID;

	/// <summary>
	/// The mission arrays are indexed by mission ID and hold 13 entries; CheckGameCompleted and
	/// SaveData skip entry 0, so the mission IDs they count run from 1 to 12.
	/// </summary>
	[System.NonSerialized]
	public	static int[]	missionStatus		= new int[13];
	[System.NonSerialized]
	public	static int[]	missionStarValues	= new int[] {0, 20, 30, 50, 60, 70, 90, 90, 100, 110, 120, 130, 150};
	/// <summary>
	/// A record of 0 means no time has been recorded yet, and MissionCompleted accepts any time
	/// over it.
	/// </summary>
	[System.NonSerialized]
	public	static float[]	missionRecords		= new float[13];
	/// <summary>
	/// Mission 0 maps to level 0, and every other mission maps to level 1.
	/// </summary>
	[System.NonSerialized]
	public	static int[]	missionLevelID		= new int[] {0, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1};
	[System.NonSerialized]
	public	static bool		gameCompleted;
	[System.NonSerialized]
	public	static bool		gameCompletedScreenShown;


	//-------------------------------------
	// Settings
	//-------------------------------------
	[System.NonSerialized]
	public	static float	masterVolume = 1.0f;
	[System.NonSerialized]
	public	static float	currentCarDamage;


	//-------------------------------------
	// LOCAL STORAGE
	//-------------------------------------
	[System.NonSerialized]
	public	static Texture2D	userAvatar;
	/// <summary>
	/// SaveToJObject writes into this object one key at a time.
	/// </summary>
	[System.NonSerialized]
	public	static JSONObject 	data = new JSONObject(JSONObject.Type.OBJECT);
	[System.NonSerialized]
	public	static int 			locked;



	public  virtual void Start(){
	}

	public  virtual void Awake(){
		// Keeps this GameObject, and so this component, alive across scene loads.
		DontDestroyOnLoad(transform.gameObject);
	}






	//-------------------------------------
	// Player
	//-------------------------------------
	public static void SetPlayer (GameObject p){
		player = p;
	}

	public static GameObject GetPlayer (){
		return player;
	}





	//-------------------------------------
	// Minimap
	//-------------------------------------
	public static void SetMinimap (Minimap mm){
		minimap = mm;
	}

	public static Minimap GetMinimap (){
		return minimap;
	}





	//-------------------------------------
	// MISSIONS
	//-------------------------------------
	public static void MissionCompleted (int missionID, int result, float time){
		// Record only if faster completion time
		Debug.Log("Mission Completed");

		// A result is kept only when it beats the record or no record exists: with a record of
		// 45.0, a time of 40.0 stores both status and time, while 50.0 changes nothing even if its
		// result has more stars. missionID must be between 0 and 12 or the array access throws.
		if (time < missionRecords[missionID] || missionRecords[missionID] == 0) {
			missionStatus [missionID] = result;
			missionRecords [missionID] = time;
			// The completion check runs only while the game is not yet completed, so once
			// gameCompleted is true this call does not clear it.
			if (!IsGameCompleted ())
				CheckGameCompleted ();

			// Progress reaches PlayerPrefs here only when the result improved.
			SaveData ();
		}
	}

	public static void ShowCurMis (){
		for (int i=0; i<missionStatus.Length; i++)
            Debug.Log("missionStatus[" + i + "]=" + missionStatus[i]);
	}

	public static int GetCurrentMission (){
		return currentMissionID;
	}

	public static void SetCurrentMission (int missionID){
		currentMissionID = missionID;
	}

	public static int GetMissionStatus (int missionID){
		return missionStatus [missionID];
	}

	public static float GetMissionRecord (int missionID){
		return missionRecords [missionID];
	}

	public static int GetLevelIDForMission (int missionID){
		return missionLevelID[missionID];
	}

	public static int GetMissionStarValue (int missionID){
		return missionStarValues [missionID];
	}





	//-------------------------------------
	// Pause
	//-------------------------------------
	public static  void PauseGame (bool pause)
	{
		// Returning early on a repeated request keeps the camera's audio from being stopped or
		// restarted twice.
		if (gamePaused == pause)
			return;
		gamePaused = pause;

		if (gamePaused) {
		
			// With timeScale at 0, Time.deltaTime-based motion and physics halt and Time.fixedTime
			// stops advancing, which also freezes the gate and traffic light timers.
			Time.timeScale = 0;
		
			// Only the AudioSource on the main camera is affected; Stop resets its position, so
			// resuming with Play starts the clip from the beginning.
			if (Camera.main.GetComponent (typeof(AudioSource))) {
				(Camera.mainCamera.GetComponent (typeof(AudioSource)) as AudioSource).Stop ();
			}		
		}
	
		else {
		
			Time.timeScale = 1;
		
			if (Camera.main.GetComponent (typeof(AudioSource))) {
				(Camera.main.GetComponent (typeof(AudioSource)) as AudioSource).Play ();
			}

		}
	}

	public static bool IsPaused (){
		return gamePaused;
	}

	public static bool IsAudioEnabled(){
		return audioEnabled;
	}
	
	public static bool SetAudioEnabled(bool b){
		audioEnabled = b;
		if (audioEnabled){
			// Enabling restores AudioListener.volume from masterVolume, so the level set through
			// SetVolume carries over after audio is turned back on.
			AudioListener.pause = false;
			AudioListener.volume = masterVolume;
		}
		else{
			AudioListener.pause = true;
			AudioListener.volume = 0;	
		}
		return false;
	}





	//-------------------------------------
	// Level Controller
	//-------------------------------------
	public static void SetLevelController (LevelController lc){
		levelController = lc;
	}

	public static LevelController GetLevelController (){
		return levelController;
	}





	//-------------------------------------
	// Mission Controller
	//-------------------------------------
	public static void SetMissionController (MissionController mc){
		currentMission = mc;
	}

	public static MissionController GetMissionController (){
		return currentMission;
	}





	//-------------------------------------
	// Vechiles
	//-------------------------------------
	public static void SetVehicleManager (VehicleManager vm){
		vehicleManager = vm;
	}

	public static VehicleManager GetVehicleManager (){
		return vehicleManager;
	}





	//-------------------------------------
	// Pedestrian Manager
	//-------------------------------------
	public static void SetPedestrianManager (PedestrianManager pm){
		pedestrianManager = pm;
	}

	public static PedestrianManager GetPedestrianManager (){
		return pedestrianManager;
	}





	//-------------------------------------
	// InGame GUI
	//-------------------------------------
	public static void SetInGameGUI (InGameGUI gui){
		ingameGUI = gui;
	}

	public static InGameGUI GetInGameGUI (){
		return ingameGUI;
	}






	//-------------------------------------
	// Other
	//-------------------------------------
	public static void CheckGameCompleted (){
		// Check if all levels have been completed
		bool tempCompleted = true;
		// Starts at 1 and skips entry 0, and a single mission still at status 0 makes the result
		// false: missions 1 to 11 at 2 with mission 12 at 0 gives false.
		for (int i=1; i<=missionStatus.Length-1; i++) {
			if (missionStatus[i] == LEVEL_STATUS_NOT_COMPLETED)
				tempCompleted = false;
		}
		
		gameCompleted = tempCompleted;
	}

	public static bool IsGameCompleted (){
		return gameCompleted;
	}
	
	public static void SetEndScreenShown(bool b){
		gameCompletedScreenShown = b;
		// Writes to the same "gameCompleted" PlayerPrefs key as SaveData, so whichever runs last
		// decides the stored value.
		PlayerPrefs.SetInt ("gameCompleted", (gameCompletedScreenShown ==true?1:0));
	}
	
	public static bool IsEndScreenShown(){
		return gameCompletedScreenShown;
	}





	//-------------------------------------
	// Local Storage
	//-------------------------------------
	public static void SaveData(){
		// Save Booleans
		PlayerPrefs.SetInt ("gameCompleted", (gameCompleted==true?1:0));

		// Save level statuses and times
		for (int i=1; i<=missionStatus.Length-1; i++){
			// Stores keys levelStatus_1 to levelStatus_12 and levelTime_1 to levelTime_12.
			PlayerPrefs.SetInt ("levelStatus_"+i, missionStatus[i]);
			PlayerPrefs.SetFloat ("levelTime_"+i, missionRecords[i]);
		}
	}

	static void OnStorageSaved (bool success) {
	   if(success){
	      Debug.Log("Storage saved");
	   }
	   else{
	      Debug.Log("Failed to save storage");
	   }
	}

	static void SaveToJObject (string key, float setValue){
		// An existing key is replaced in place and a missing one is appended, so each key appears
		// only once.
		if (data.GetField(key) != null)
			data.SetField(key, new JSONObject(setValue));
		else 
			data.AddField(key, setValue);
	}





	//-------------------------------------
	// Setting Storage
	//-------------------------------------
	public static void SetVolume(float v){
		// The value is clamped before it is stored under "volume" and applied: 1.4 becomes 1.0 and
		// -0.2 becomes 0.
		masterVolume = Mathf.Clamp (v, 0f, 1.0f);
		PlayerPrefs.SetFloat("volume", masterVolume);
		AudioListener.volume = masterVolume;
	}

	public static float GetVolume(){
		return masterVolume;
	}

	public static void SetQuality(int v){
		// Passing false for applyExpensiveChanges lets Unity skip expensive changes such as
		// anti-aliasing when it switches levels.
		QualitySettings.SetQualityLevel(v,false);
		PlayerPrefs.SetInt("quality", v);
	}

	public static int GetQuality(){
		// Reads the active level from QualitySettings, not the value stored in PlayerPrefs.
		return QualitySettings.GetQualityLevel();
	}

	public static void SetCarDamage (float d){
		// Damage is clamped to the range 0 to 99 before it is stored, so 120 is saved as 99.
		currentCarDamage = Mathf.Clamp(d, 0, 99);
		PlayerPrefs.SetFloat("carDamage", currentCarDamage);
	}

	public static float GetCarDamage (){
		return currentCarDamage;
	}


}
