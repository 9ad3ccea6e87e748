/*
 * While the player is inside the trigger area on this object, sets the main camera's far clip
 * plane to newViewDistance; nothing here restores the old value after the player leaves.
 */
using UnityEngine;

[System.Serializable]
public class ChangeViewDistanceOnEnter : MonoBehaviour {

	private 	TriggerArea 	triggerArea;
	public		float			newViewDistance	=		350;	
	

	public  virtual void Start(){

		triggerArea = (TriggerArea) transform.GetComponent(typeof(TriggerArea));
		if (!triggerArea)
			print("ERROR! Checkpoint '" + transform.name + "' has no trigger area!");
	}

	public  virtual void Update(){

		if (triggerArea.isPlayerInside){
			// Comparing first means the value is written and logged once per change instead of
			// every frame.
			if ((Camera.mainCamera.GetComponent(typeof(Camera)) as Camera).farClipPlane != newViewDistance){
				(Camera.mainCamera.GetComponent(typeof(Camera)) as Camera).farClipPlane = newViewDistance;
				print ((Camera.mainCamera.GetComponent(typeof(Camera)) as Camera).farClipPlane);
			}
		}
	}
}
