/*
 * Drives a vehicle's idle, engine, gear, air brake, reverse and horn audio from the Vehicle
 * component on the same object. Awake creates an AudioSource for each of these clips that is
 * assigned. Start then adds a shared one-shot source for door and crash sounds, so the public Play
 * methods need Start to have run. Each frame Update reads speed, throttle, gear, braking, reverse
 * and horn from the Vehicle. While audio is off or the game is paused it stops every source;
 * otherwise it mixes idle and engine volumes and sets their pitch from where the speed sits inside
 * the current gear's band.
 */
using UnityEngine;

/// <summary>
/// Control Vehicle Sound Effects
/// </summary>
[AddComponentMenu("CysaLio/Audio/Vehicle Sound Controller")]
[System.Serializable]
public class SoundController : MonoBehaviour
{
	private Vehicle vehicle;
	
	/// <summary>
	/// The last gear Update has seen. When it differs from vehicle.currentGear, a gear change has
	/// happened and a pitch sweep starts.
	/// </summary>
	private int vehicleGear;
	public float audioMinDistance = 10;
	public float audioMaxDistance = 50;
	
	/// <summary>
	/// These flags stay set while pitch sweeps to engineMinPitch after an upshift, or to
	/// engineMaxPitch after a downshift. While either is set, the speed-based pitch and the
	/// throttle volume mixing are skipped.
	/// </summary>
	private bool changingGearUp;
	private bool changingGearDown;
	float pitchShift;
	
	private AudioSource idleAS;
	public AudioClip idle;
	public float idleVolume = 1;
	public float idleMinVolume = 0.3F;
	
	private AudioSource engineAS;
	public AudioClip engine;
	public float engineVolume = 1;
	public float engineMinPitch = 1;
	public float engineMaxPitch = 1.5F;
	
	private AudioSource gearAS;
	public AudioClip gear;
	public float gearVolume = 1;
	public float gearChangeSpeedMultiplier = 8;

	private AudioSource airBreakAS;
	public AudioClip airBreak;
	public float airBreakVolume = 1;
	/// <summary>
	/// Starts true, so no hiss plays until the brake has been pressed and then released.
	/// </summary>
	private bool airBreakPlayed = true;
	
	private AudioSource reverseAS;
	public AudioClip reverse;
	public float reverseVolume = 1;
	
	private AudioSource hornAS;
	public AudioClip horn;
	public float hornVolume = 1;
	public float hornPitch = 1;
	
	private AudioSource otherAS;
	public float otherVolume = 1;
	
	public AudioClip cabDoorOpenClose;
	
	public AudioClip[] collisionSounds;
	

	// Called before the first frame update
	void Start()
	{
		// A fixed per-instance offset of up to ±0.05, added to every speed-based pitch, so
		// vehicles using the same clips do not play at identical pitch.
		pitchShift = Random.Range(-0.05F, 0.05F);
		
		// other Audio
		otherAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		otherAS.loop = false;
		otherAS.volume = otherVolume;
		otherAS.playOnAwake = false;
		otherAS.minDistance = audioMinDistance;
		otherAS.maxDistance = audioMaxDistance;
		otherAS.dopplerLevel = 0;
		otherAS.Stop();
		
		// idleAS is created in Awake, which runs before Start, so it exists whenever idle is
		// assigned.
		if (idle)
			idleAS.Play();
		
	}
	
	// Called when component is attached
	void Awake()
	{
		vehicle = transform.GetComponent(typeof(Vehicle)) as Vehicle;
		
		// idle Audio
		if (idle) {
			idleAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			idleAS.loop = true;
			idleAS.playOnAwake = false;
			idleAS.clip = idle;
			idleAS.volume = idleVolume;
			idleAS.minDistance = audioMinDistance;
			idleAS.maxDistance = audioMaxDistance;
			idleAS.dopplerLevel = 0;
		}
		
		// vehicle acceleration
		if (engine) {
			engineAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			engineAS.loop = true;
			engineAS.playOnAwake = false;
			engineAS.clip = engine;
			// The engine starts silent and is faded in by Update only while throttle is applied.
			engineAS.volume = 0;
			engineAS.minDistance = audioMinDistance;
			engineAS.maxDistance = audioMaxDistance;
			engineAS.dopplerLevel = 0;
			engineAS.Stop();
		}
		
		// gear change
		if (gear) {
			gearAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			gearAS.loop = false;
			gearAS.playOnAwake = true;
			gearAS.clip = gear;
			gearAS.volume = gearVolume;
			gearAS.minDistance = audioMinDistance;
			gearAS.maxDistance = audioMaxDistance;
			gearAS.dopplerLevel = 0;
			gearAS.Stop();
		}
		
		// airBreak
		if (airBreak) {
			airBreakAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			airBreakAS.loop = false;
			airBreakAS.playOnAwake = false;
			airBreakAS.clip = airBreak;
			airBreakAS.volume = airBreakVolume;
			airBreakAS.minDistance = audioMinDistance;
			airBreakAS.maxDistance = audioMaxDistance;
			airBreakAS.dopplerLevel = 0;
			airBreakAS.Stop();
		}
		
		// reverse
		if (reverse) {
			reverseAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			reverseAS.loop = true;
			reverseAS.playOnAwake = true;
			reverseAS.clip = reverse;
			reverseAS.volume = reverseVolume;
			reverseAS.minDistance = audioMinDistance;
			reverseAS.maxDistance = audioMaxDistance;
			reverseAS.dopplerLevel = 0;
			reverseAS.Stop();
		}
		
		// horn
		if (horn) {
			hornAS = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			hornAS.loop = true;
			hornAS.playOnAwake = true;
			hornAS.clip = horn;
			hornAS.volume = hornVolume;
			hornAS.pitch = hornPitch;
			hornAS.minDistance = audioMinDistance;
			hornAS.maxDistance = audioMaxDistance;
			hornAS.dopplerLevel = 0;
			hornAS.Stop();
		}
	}
	
	// Called on every frame
	void Update()
	{
		// While audio is off, paused or time is frozen, all looping sources are stopped each
		// frame. The idle and engine loops restart on the first frame this no longer holds.
		if (!Global.IsAudioEnabled() || Global.IsPaused() || Time.timeScale == 0) {
			if (idleAS)
				idleAS.Stop();
			
			if (engineAS)
				engineAS.Stop();
			
			if (gearAS)
				gearAS.Stop();

			if (airBreakAS)
				airBreakAS.Stop();
			
			if (reverseAS)
				reverseAS.Stop();
			
			if (hornAS)
				hornAS.Stop();
			
			return;
		}
		
		if (idleAS && !idleAS.isPlaying)
			idleAS.Play();
		
		// A faded-out engine is left stopped; it restarts here only while its volume is nonzero.
		if (engineAS && !engineAS.isPlaying && engineAS.volume != 0)
			engineAS.Play();
		
		float vehicleSpeed = vehicle.currentSpeed;
		float throttle = (float) vehicle.throttle;
		
		// The direction of the change picks the sweep: a higher gear drops pitch towards
		// engineMinPitch, a lower gear raises it towards engineMaxPitch.
		if (vehicleGear != vehicle.currentGear) {
			if (vehicleGear < vehicle.currentGear) 
				changingGearUp = true;
			else
				changingGearDown = true;
			
			vehicleGear = vehicle.currentGear;
			
			if (gearAS)
				gearAS.Play();
		}
		
		if (changingGearUp) {
			idleAS.pitch = Mathf.Lerp(idleAS.pitch, engineMinPitch, Time.deltaTime * gearChangeSpeedMultiplier);
			engineAS.pitch = Mathf.Lerp(engineAS.pitch, engineMinPitch, Time.deltaTime * gearChangeSpeedMultiplier);
			
			// The sweep ends once both idle and engine pitch are within 0.05 of the target. Each
			// frame closes deltaTime times gearChangeSpeedMultiplier of the remaining gap.
			if (engineMinPitch + 0.05F > engineAS.pitch && engineMinPitch + 0.05F > idleAS.pitch)
				changingGearUp = false;
		} else if (changingGearDown) {
			idleAS.pitch = Mathf.Lerp(idleAS.pitch, engineMaxPitch, Time.deltaTime * gearChangeSpeedMultiplier);
			engineAS.pitch = Mathf.Lerp(engineAS.pitch, engineMaxPitch, Time.deltaTime * gearChangeSpeedMultiplier);
			
			if (engineMaxPitch - 0.05F < engineAS.pitch && engineMaxPitch - 0.05F < idleAS.pitch)
				changingGearDown = false;
		} else {
			// IDLE or Acceleration
			if (throttle > 0.05F || throttle < -0.05F) {
				if (!vehicle.braking) {
					if (!engineAS.isPlaying) {
						engineAS.volume = 0;
						engineAS.Play();
					} else {
						engineAS.volume = Mathf.Lerp(engineAS.volume, engineVolume, Time.deltaTime * 3);
						idleAS.volume = Mathf.Lerp(idleAS.volume, idleMinVolume, Time.deltaTime * 2);
					}
				}
			}
			
			// Throttle in the dead zone, or braking, fades the engine out slowly and brings idle
			// back to full volume. The engine source is stopped once its volume drops below 0.05.
			if ((throttle < 0.05F && throttle > -0.05F) || vehicle.braking == true) {
				engineAS.volume = Mathf.Lerp(engineAS.volume, 0, Time.deltaTime * 0.5F);
				idleAS.volume = Mathf.Lerp(idleAS.volume, idleVolume, Time.deltaTime * 2);
				
				if (engineAS.volume < 0.05F && engineAS.isPlaying)
					engineAS.Stop();
			}
			
			// The gear band runs from the previous gear's threshold to this gear's threshold,
			// taken from Vehicle.SetupGears. In the top gear, where vehicleGear + 1 equals
			// numberOfGears, the upper bound becomes maxSpeed.
			float minGearSpeed = 0;
			float maxGearSpeed = vehicle.gearSpeeds[vehicleGear];
			
			if (vehicleGear > 0)
				minGearSpeed = vehicle.gearSpeeds[vehicleGear - 1];
			
			if (vehicleGear + 1 == vehicle.numberOfGears) {
				minGearSpeed = vehicle.gearSpeeds[vehicleGear - 1];
				maxGearSpeed = vehicle.maxSpeed;
			}
			
			float rangeInGear = 	maxGearSpeed - minGearSpeed;
			// Example with the defaults maxSpeed 90 and 8 gears: gear 1 spans 15 to 28.125 km/h.
			// At 21.5625 km/h, posInRange is 0.5 and pitch is 1 + 0.5 × 0.5 = 1.25 before
			// pitchShift is added.
			float posInRange = (vehicle.currentSpeed - minGearSpeed) / rangeInGear;
			
			
			float pitch = engineMinPitch + ((engineMaxPitch - engineMinPitch) * posInRange);
			idleAS.pitch = pitch + pitchShift;
			engineAS.pitch = pitch + pitchShift;
		}
		
		// other sounds
		if (reverseAS && vehicle.reverse && !reverseAS.isPlaying) {
			reverseAS.Play();
		}
		
		if (reverseAS && !vehicle.reverse && reverseAS.isPlaying) {
			reverseAS.Stop();
		}
		
		if (hornAS && vehicle.horn && !hornAS.isPlaying) {
			hornAS.Play();
		}
		
		if (hornAS && !vehicle.horn && hornAS.isPlaying) {
			hornAS.Stop();
		}
		
		// The air brake hiss plays once, on the frame the brake is released after being held.
		if (!vehicle.braking && !airBreakPlayed) {
			airBreakPlayed = true;
			if (airBreakAS)
				airBreakAS.Play();
		}
		else if (vehicle.braking)
			airBreakPlayed = false;
	}
	
	/// <summary>
	/// Play vehicle door open / close sound
	/// </summary>
	public void PlayDoorSound() 
	{
		if (cabDoorOpenClose) {
			otherAS.PlayOneShot(cabDoorOpenClose);
		}
	}
	
	/// <summary>
	/// Play vehicle crash sound
	/// </summary>
	public void PlayCrashSound() 
	{
		// Picks one clip at random. The int overload of Random.Range excludes its upper bound, so
		// every index it returns is valid.
		if (collisionSounds.Length > 0) {
			int randId = Random.Range(0, collisionSounds.Length);
			AudioClip clip = collisionSounds[randId];
			otherAS.PlayOneShot(clip);
		}
	}
}
