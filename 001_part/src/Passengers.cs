/*
 * Boarding and unloading run as coroutines that set animStarted at once and animFinished after
 * animDuration seconds; neither clears the flags, so a caller polling animFinished needs Reset
 * between runs. GetInCab hides the passenger, parents it to the cab and stores it. GetEveryoneOut
 * detaches each stored passenger, places it at passengerAnimStartPoint, shows it again and empties
 * the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Takes passengers into the cab and lets them out at passengerAnimStartPoint.
/// </summary>
[AddComponentMenu("CysaLio/Vehicle/Passengers")]
[System.Serializable]
public class Passengers : MonoBehaviour
{
	public Transform passengerAnimStartPoint;
	public float animDuration = 1.5F;
	public bool animStarted;
	public bool animFinished;
	
	private List<GameObject> passengers = new List<GameObject>();
	
	public virtual IEnumerator GetInCab(GameObject passenger)
	{
		animStarted = true;
		PlayDoorSound();
		// The passenger is hidden and carried with the cab.
		passenger.SetActiveRecursively(false);
		passenger.transform.parent = transform;
		passengers.Add(passenger);
		yield return new WaitForSeconds(animDuration);
		animFinished = true;
	}
	
	public virtual IEnumerator GetEveryoneOut()
	{
		animStarted = true;
		PlayDoorSound();
		foreach (GameObject passenger in passengers) {
			passenger.transform.parent = null;
			passenger.transform.position = passengerAnimStartPoint.position;
			passenger.SetActiveRecursively(true);
		}
		// The list is cleared only after the loop, since changing a List inside its own foreach
		// throws.
		passengers.Clear();
		yield return new WaitForSeconds(animDuration);
		animFinished = true;
	}
	
	public virtual void Reset()
	{
		animStarted = false;
		animFinished = false;
	}
	
	void PlayDoorSound()
	{
		// The sound is optional: without a SoundController on the cab nothing plays.
		SoundController sound = GetComponent(typeof(SoundController)) as SoundController;
		if (sound)
			sound.PlayDoorSound();
	}
}
