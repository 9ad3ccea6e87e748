using UnityEngine;

/// <summary>
/// Drives the player's vehicle from the keyboard and keeps its damage.
/// </summary>
[AddComponentMenu("CysaLio/Vehicle/Player Controls")]
[System.Serializable]
public class PlayerControls : MonoBehaviour {

	public		float damagePercentage;
	// Damage added per unit of impact speed.
	public		float collisionDamage = 0.5F;
	
	private 	Vehicle vehicle;
	private 	bool controlsEnabled = true;

	public virtual void Awake (){
		Global.SetPlayer(gameObject);
		vehicle = GetComponent(typeof(Vehicle)) as Vehicle;
		damagePercentage = Global.GetCarDamage();
	}
	
	// The keys are written every frame, nothing held included; the touch buttons write after.
	public virtual void Update (){
		if (!controlsEnabled){
			vehicle.SetThrottle(0);
			vehicle.SetBrake(true);
			return;
		}
		float throttle = 0;
		float steer = 0;
		if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W))
			throttle += 1;
		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S))
			throttle -= 1;
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
			steer -= 1;
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
			steer += 1;
		// A key against the direction of travel brakes before it drives the other way.
		bool brake = (throttle > 0 && vehicle.currentVelocity < -0.5F) || (throttle < 0 && vehicle.currentVelocity > 0.5F);
		vehicle.SetThrottle(brake ? 0 : throttle);
		vehicle.SetBrake(brake);
		vehicle.SetSteer(steer);
		vehicle.SetHandbrake(Input.GetKey(KeyCode.Space));
		vehicle.SetHorn(Input.GetKey(KeyCode.H));
	}
	
	/// <summary>
	/// Disabled controls hold the vehicle: no throttle and brakes on, until enabled again.
	/// </summary>
	public virtual void EnableControls (bool enable){
		controlsEnabled = enable;
		if (enable)
			vehicle.SetBrake(false);
		else {
			vehicle.SetThrottle(0);
			vehicle.SetBrake(true);
		}
	}
	
	public virtual void OnCollisionEnter (Collision collision){
		damagePercentage = Mathf.Clamp(damagePercentage + Mathf.Round(collision.relativeVelocity.magnitude * collisionDamage), 0, 99);
		SoundController sound = GetComponent(typeof(SoundController)) as SoundController;
		if (sound)
			sound.PlayCrashSound();
	}
}
