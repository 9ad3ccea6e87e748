/*
 * Drives one traffic light. SetStatus chooses which red, yellow and green renderers are visible,
 * and SetCounter starts a two-digit countdown on two text meshes. Update shows that countdown and
 * raises an offence when the player runs a red light. Two trigger areas give the direction of
 * travel, and the offence fires once per pass. While outOfOrder is set, Update does nothing, but
 * SetStatus still changes the lights.
 */
using UnityEngine;

[AddComponentMenu("Harbor Forge/Traffic Light/Single Traffic Light")]
[System.Serializable]
public class TrafficLight : MonoBehaviour {
	
	public 		enumTrafficLightStatus 	status = enumTrafficLightStatus.NoLights;
	public 		bool					outOfOrder;
	
	public		TriggerArea 			playerDetector1;
	public		TriggerArea 			playerDetector2;
	
	public 		bool 					correctDirection = true;
	public 		bool 					playerCaught;
	
	public 		GameObject[] 			redLights;
	public 		GameObject[] 			yellowLights;
	public 		GameObject[] 			greenLights;
	
	public 		float 					counterValue = 0;
	public 		TextMesh 				counterDigit1;
	public 		TextMesh 				counterDigit2;
	
	public virtual void Start(){

	}
	
	public virtual void Update(){
	
		if (outOfOrder)
			return;
	
		// Counter display
		if (counterDigit1 && counterDigit2){
			// counterValue is an absolute end time set by SetCounter; after Time.fixedTime passes
			// it, or before any call while it is still 0, both digits are blank.
			if (counterValue > Time.fixedTime){
				var countdown = counterValue - Time.fixedTime;
				var digit1 = 0;
				var digit2 = 0;
				// Tens are counted by repeated subtraction and the rest truncated: 23.6 seconds
				// left shows 2 and 3, and 7.9 shows 0 and 7.
				if (countdown >= 10){
					while (countdown >= 10){
						digit1 ++;
						countdown -= 10;
					}
					digit2 = (int) countdown;
				}
				else{
					digit2 = (int) countdown;
				}
				counterDigit1.text = digit1.ToString();
				counterDigit2.text = digit2.ToString();
			}
			else{
				counterDigit1.text = string.Empty;
				counterDigit2.text = string.Empty;
			}
		}

		// Check for player at approach
		var ttrue = true;
		
		// Being in detector1 alone marks an approach in the checked direction. Being in detector2
		// alone or in neither area clears both flags. Being in both areas leaves them unchanged,
		// so a player who entered detector1 first stays marked while overlapping both.
		if (playerDetector1.isPlayerInside == ttrue && !playerDetector2.isPlayerInside)
			correctDirection = true;
			
		else if (!playerDetector1.isPlayerInside && playerDetector2.isPlayerInside == ttrue) {
			correctDirection = false;
			playerCaught = false;
		}
			
		else if (!playerDetector1.isPlayerInside && !playerDetector2.isPlayerInside){
			correctDirection = false;
			playerCaught = false;
		}
		
		// Check for player in junction when lights are red.
		if (!playerCaught && status == enumTrafficLightStatus.Red){
			if (playerDetector2.isPlayerInside == ttrue && correctDirection == ttrue){
				(Camera.main.GetComponent (typeof(InGameGUI)) as InGameGUI).ErrorMessage(enumErrorMessageType.Offence);
				playerCaught = true;
			}
			else
				playerCaught = false;
		}
	
	}

	public virtual void SetStatus (int newStatus){
		
		// Setting the same status returns without touching the renderers. The int is cast without
		// range checking, so a value matching no case falls to the final branch, which lights red
		// only.
		if (newStatus == (int)status)
			return;
		
		status = (enumTrafficLightStatus)newStatus;
		
		GameObject gobj = null;
		
		if (status == enumTrafficLightStatus.NoLights){
			
			foreach (GameObject obj in redLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;
			}
			foreach (GameObject obj in yellowLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;
			}
			foreach (GameObject obj in greenLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;		
			}
			
		}
		
		else if (status == enumTrafficLightStatus.Red){
			
			foreach (GameObject obj in redLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = true;
			}
			foreach (GameObject obj in yellowLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;
			}
			foreach (GameObject obj in greenLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;		
			}
		}

		else if (status == enumTrafficLightStatus.RedYellow){

			foreach (GameObject obj in redLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = true;
			}
			foreach (GameObject obj in yellowLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = true;
			}
			foreach (GameObject obj in greenLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;		
			}
		}		
		
		else if (status == enumTrafficLightStatus.Green){
			
			foreach (GameObject obj in redLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;
			}
			foreach (GameObject obj in yellowLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;
			}
			foreach (GameObject obj in greenLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = true;		

			}
		}
		
		else if (status == enumTrafficLightStatus.Yellow){
			
			foreach (GameObject obj in redLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;
			}
			foreach (GameObject obj in yellowLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = true;
			}
			foreach (GameObject obj in greenLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;		
			}
			
		}
		
		else{
			foreach (GameObject obj in redLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = true;
			}
			foreach (GameObject obj in yellowLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;
			}
			foreach (GameObject obj in greenLights) {
				gobj = (GameObject) obj;
				gobj.renderer.enabled = false;		
			}
		}
	
	
	}
	
	public virtual int GetStatus (){
		return (int)status;
	}
	
	public virtual void SetCounter(float val){
		// Stores an end time rather than a duration: val 15 at fixedTime 100 stores 115, and
		// Update at once shows 1 and 5, counting down only while game time advances.
		counterValue = Time.fixedTime + val;
	}
	
	public virtual void SetOutOfOrder(bool b){
		// While true, Update returns at once, so the countdown text and red-light checks stop
		// updating.
		outOfOrder = b;			
	}
	
}
