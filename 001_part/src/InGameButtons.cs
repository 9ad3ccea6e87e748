/*
 * Drives the player vehicle and in-game menus from touch buttons, choosing its action by the name
 * of the GameObject it sits on. Start must run before any click, since it finds the Player-tagged
 * vehicle and the InGameGUI and VehicleCamera components on Camera_Player. OnPress records held
 * drive and turn buttons, Update turns them into Vehicle throttle, braking and steer, and OnClick
 * routes taps to menu and camera methods.
 */
using UnityEngine;

[System.Serializable]
public class InGameButtons : MonoBehaviour {

	GameObject vehicle;
	InGameGUI gameGUI;
	bool accelPressed;
	bool reversePressed;
	bool leftPressed;
	bool rightPressed;
	VehicleCamera vehicleCamera;
	int screenshotCount;

	public InGameButtons() {
		screenshotCount = 1;
	}

	// Use this for initialization
	public void Start () {
		if (vehicle == null) vehicle = GameObject.FindGameObjectWithTag ("Player");
		gameGUI = (InGameGUI) GameObject.Find("Camera_Player").GetComponent("InGameGUI");
		vehicleCamera = (VehicleCamera) GameObject.Find("Camera_Player").GetComponent("VehicleCamera");
	}

	//character controller
	public void OnPress(object isDown) {
		// The argument must be a boxed bool or the cast throws. Each flag stays set until a later
		// call passes false.
		if (gameObject.name == "Accel") accelPressed = (bool)isDown;
		if (gameObject.name == "Decel") reversePressed = (bool)isDown;
		if (gameObject.name == "TurnLeft") {
			leftPressed = (bool)isDown;
		}
		if (gameObject.name == "TurnRight") {
			rightPressed = (bool)isDown;
		}

	}

	public void OnClick() {
		if (gameObject.name == "MenuBut") {
			AdmobAd.Instance().LoadInterstitialAd(true);
			gameGUI.PauseScreen();
			screenshotCount++;
		}
		if (gameObject.name == "NextObjectiveBut") gameGUI.NextObjectiveBut();
		if (gameObject.name == "ContinueButton") gameGUI.ContinueBut();
		if (gameObject.name == "MainMenuBut") gameGUI.WinToMain();
		if (gameObject.name == "CompReplayButton") gameGUI.WinToReplay();
		if (gameObject.name == "RestartLevelBut") gameGUI.RestartButton();
		if (gameObject.name == "BackToGame") gameGUI.CloseMenu();
		if (gameObject.name == "PauseMainMenuBut") gameGUI.WinToMain();
		if (gameObject.name == "CameraButton") vehicleCamera.SwitchCamera();
		if (gameObject.name == "PlayMoreBut") Application.OpenURL("https://play.google.com/store/apps/developer?id=TorvaTo.com+FZE");
	}
	
	public void Update() {
		// Accelerating while rolling slowly backwards (between -0.5 and -0.01) brakes. A faster
		// reverse, such as -2, gets throttle 3. Anything else, including exactly -0.5, gets 1.5.
		if (accelPressed) {
			if (vehicle.GetComponent<Vehicle>().currentVelocity < -0.01f && vehicle.GetComponent<Vehicle>().currentVelocity > -0.5f) {
				vehicle.GetComponent<Vehicle>().braking = true;
			} else if (vehicle.GetComponent<Vehicle>().currentVelocity < -0.5f) {
				vehicle.GetComponent<Vehicle>().throttle = 3;
			} else {
				vehicle.GetComponent<Vehicle>().throttle = 1.5f;
			}
		}
		if (reversePressed) {
			if (vehicle.GetComponent<Vehicle>().currentVelocity > 0.01f && vehicle.GetComponent<Vehicle>().currentVelocity < 0.5f) {
				vehicle.GetComponent<Vehicle>().braking = true;
			} else if (vehicle.GetComponent<Vehicle>().currentVelocity > 0.5f) {
				vehicle.GetComponent<Vehicle>().throttle = -3;
			} else {
				vehicle.GetComponent<Vehicle>().throttle = -1.5f;
			}
		}
		// Steer is only written while a turn flag is set, and nothing here resets it on release.
		if (leftPressed) vehicle.GetComponent<Vehicle>().steer = -1;
		if (rightPressed) vehicle.GetComponent<Vehicle>().steer = 1;
	}
}
