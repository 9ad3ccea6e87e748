using UnityEngine;

/// <summary>
/// Script of a trigger collider: tells whether the player's car is inside, remembers the player's
/// first entry and counts the AI cars inside.
/// </summary>
[AddComponentMenu("Harbor Forge/Trigger/Trigger Area")]
[System.Serializable]
public class TriggerArea : MonoBehaviour {

	public bool isPlayerInside;
	public bool triggered;
	public int aiCount;

	public virtual void OnTriggerEnter (Collider entity){
		if (IsPlayer(entity)){
			isPlayerInside = true;
			triggered = true;
		}
		else if (IsAI(entity))
			aiCount++;
	}

	public virtual void OnTriggerExit (Collider entity){
		if (IsPlayer(entity))
			isPlayerInside = false;
		else if (IsAI(entity) && aiCount > 0)
			aiCount--;
	}

	public virtual bool IsPlayerInside (){
		return isPlayerInside;
	}

	// As ForbiddenArea does, the player's collider is a child of the object tagged Player.
	bool IsPlayer (Collider entity){
		return entity.transform.parent && entity.transform.parent.tag == "Player";
	}

	bool IsAI (Collider entity){
		return entity.attachedRigidbody && entity.attachedRigidbody.tag == "AI";
	}
}
