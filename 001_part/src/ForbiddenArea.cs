/*
 * Shows the off-road error message when a collider whose parent is tagged Player enters this
 * trigger.
 */
using UnityEngine;

[AddComponentMenu("Harbor Forge/Trigger/Forbidden Area")]
[System.Serializable]
public class ForbiddenArea : MonoBehaviour {

	public virtual void OnTriggerEnter (Collider entity){
		if (entity.transform.parent && !string.IsNullOrEmpty(entity.transform.parent.tag))
			if (entity.transform.parent.tag == "Player"){
				(Camera.main.GetComponent (typeof(InGameGUI)) as InGameGUI).ErrorMessage(enumErrorMessageType.OffRoad);
			}
	}
}
