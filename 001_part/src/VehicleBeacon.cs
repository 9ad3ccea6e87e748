/*
 * Flashes two groups of beacon objects in turn, swapping them every switchTime seconds, and loops
 * an optional siren while the beacon is enabled. Start turns the beacon off when either group is
 * empty, and otherwise hides both groups. Update hides everything and silences the siren whenever
 * isEnabled is false.
 */
using UnityEngine;

/// <summary>
/// Control vehicle beacon.
/// </summary>
[System.Serializable]
public class VehicleBeacon : MonoBehaviour
{
	// Misc vars
	public bool isEnabled;
	public bool sirenEnabled;
	public AudioClip sirenSound;
	private AudioSource sirenAS;
		
	public GameObject[] lightGroup1;
	public GameObject[] lightGroup2;
		
	public float switchTime = 0.5F;
	private float timer;
	private int status = 1;

	// Called before the first frame update
	void Start ()
	{
		if(lightGroup1.Length == 0 || lightGroup2.Length == 0)
			isEnabled = false;
		else {
			foreach(GameObject go in lightGroup1)
				go.SetActive(false);
			
			foreach(GameObject go in lightGroup2)
				go.SetActive(false);
		}

		// A random first switch time of up to 0.5 s, so beacons started together do not flash in
		// step.
		timer = Random.Range(0.0F, 0.5F);
		
		// vehicle sirens
		if (sirenSound) {
			sirenAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			sirenAS.loop = true;
			sirenAS.playOnAwake = true;
			sirenAS.rolloffMode = AudioRolloffMode.Linear;
			sirenAS.clip = sirenSound;
			sirenAS.volume = 1;
			sirenAS.minDistance = 30;
			sirenAS.maxDistance = 85;
			sirenAS.dopplerLevel = 0;
		}
	}
	
	// Called every frame, if this component is enabled.
	void Update () {
		if (!isEnabled) {
			
			if (sirenAS && sirenAS.isPlaying)
				sirenAS.Stop();
			
			foreach(GameObject go in lightGroup1) {
				if (go.active)
					go.SetActive(false);
			}

			foreach(GameObject go in lightGroup2) {
				if (go.active)
					go.SetActive(false);
			}
		
			return;
		} 

		// siren
		if (sirenAS) {
			
			if (sirenEnabled) {
				// The siren is stopped while audio is off, paused or time is frozen, and restarted
				// on the first frame none of these holds.
				if (!Global.IsAudioEnabled() || Global.IsPaused() || Time.timeScale == 0) {
					sirenAS.Stop();
				} else if (!sirenAS.isPlaying) {
					sirenAS.Play();
				}
			} else if (sirenAS.isPlaying) {
				sirenAS.Stop();
			}

		}

		// beacon switch
		if (Time.fixedTime > timer) {
			timer = Time.fixedTime + switchTime;
			
			// Status 1 lights group 1 and moves to 2; status 2 lights group 2 and moves back to 1;
			// any other value resets to 1 without changing the lights.
			if (status == 1) {
				status = 2;
				
				foreach(GameObject go in lightGroup1)
					go.SetActive(true);
				
				foreach(GameObject go in lightGroup2)
					go.SetActive(false);
				
			} else if (status == 2) {
				status = 1;
				
				foreach(GameObject go in lightGroup1)
					go.SetActive(false);

				foreach(GameObject go in lightGroup2)
					go.SetActive(true);
				
				
			} else	
				status = 1;
		}
	}
}
