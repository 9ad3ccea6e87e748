/*
 * Slides a gate from its start position toward moveTarget while the player is in the detector and
 * back when the player leaves. The isOpening, isOpen and isClosing flags form a small state
 * machine timed by Time.fixedTime, and a reversal in the middle of a move keeps the gate's current
 * position.
 */
using UnityEngine;

[AddComponentMenu("Harbor Forge/Other/Rolling Gate")]
[System.Serializable]
public class RollingGate : MonoBehaviour {

	public		TriggerArea playerDetector;     
	public 		GameObject gate;
	public		Transform moveTarget;
	public		float moveTime = 10;

	private		float trueMoveTime;
	private		float moveTimer;
	private		Vector3 startPosition;
	private		Vector3 endPosition;	
	
	public 		bool isOpening = false;
	public 		bool isOpen = false;
	public 		bool isClosing = false;

	public virtual void Start (){
		startPosition = gate.transform.position;
	}

	public virtual void Update (){
		// The frame that starts a phase only sets the timers; the gate moves on the following
		// frames.
		if (playerDetector && playerDetector.isPlayerInside){
			if (!isOpening && !isOpen){
				isOpening = true;
				if (isClosing){
					isClosing = false;
					// This mirrors the elapsed part of the interrupted move. With moveTime 10 and
					// closing stopped with 7 s left, trueMoveTime becomes 3, and the lerp fraction
					// starts at 0.3, matching the point the close had reached.
					trueMoveTime = (moveTime - (moveTimer - Time.fixedTime));
					moveTimer = Time.fixedTime + trueMoveTime;
				}
				else{
					trueMoveTime = moveTime;
					moveTimer = Time.fixedTime + trueMoveTime;
				}
			}
			else{
				if (moveTimer > Time.fixedTime)
					gate.transform.position = Vector3.Lerp(startPosition, moveTarget.transform.position, ((moveTime - (moveTimer - Time.fixedTime)) /moveTime));
				else{
					isOpen = true;
					isOpening = false;
				}
			}
		}
		
		else{
			if (!isClosing){
				if (isOpen){
					isClosing = true;
					isOpen = false;
					trueMoveTime = moveTime;
					moveTimer = Time.fixedTime + trueMoveTime;
				}
				else if (isOpening){
					isClosing = true;
					isOpening = false;
					trueMoveTime = (moveTime - (moveTimer - Time.fixedTime));
					moveTimer = Time.fixedTime + trueMoveTime;
				}
			}
			else{
				if (moveTimer > Time.fixedTime)
					gate.transform.position = Vector3.Lerp(moveTarget.transform.position, startPosition, ((moveTime - (moveTimer - Time.fixedTime)) /moveTime));
				else
					isClosing = false;
			}
		}
	}
}
