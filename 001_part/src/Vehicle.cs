using UnityEngine;

/// <summary>
/// Vehicle core functionality
/// </summary>
[AddComponentMenu("CysaLio/Vehicle/Vehicle Core")]
[System.Serializable]
public class Vehicle : MonoBehaviour 
{
	// Transforms
	public Transform centerOfMass;
	
	// Wheels
	public WheelCollider[] frontWheels;
	public WheelCollider[] rearWheels;
	public bool rearWheelDrive = true;
	WheelCollider[] drivingWheels;
	
	// Speed
	public float maxSpeed = 90;
	public float maxReverseSpeed = 20;
	public float currentSpeed;
	public float currentSpeedMPH;
	public float currentVelocity;
	
	// Controls
	public float engineTorque = 90;
	public float brakeTorque = 150;
	private float wheelMotorTorque;
	private float wheelBreakTorque;
	
	// Gears
	public float[] gearSpeeds;
	public float[] gearTorques;
	public int numberOfGears = 8;
	public int currentGear = 0;
	
	// Steering
	public float minSteerRatio = 10;
	public float maxSteerRatio = 40;
	public float currentSteerRatio;
	public float steerDelay = 1.1F;
	public float steerToForwardDelay = 4.4F;
	public bool playerControlled;
	
	// Reset
	public bool turnedOver; 
	public float resetTime = 3.0F;
	public float resetTimer;
	
	// Controls Used
	public float throttle;
	public float steer;
	public bool braking;
	public bool handbrake;
	public bool reverse;
	public bool horn;

	/// <summary>
	/// Area to init variables
	/// </summary>
	void Start ()
	{
		SetupCenterOfMass();
		SetupGears();
		
		// Having a PlayerControls component decides whether rollovers are auto-reset or reported.
		if (transform.GetComponent(typeof(PlayerControls)))
			playerControlled = true;
		
		// The driven axle is chosen once here; changing rearWheelDrive later has no effect.
		if (rearWheelDrive)
			drivingWheels = rearWheels;
		else
			drivingWheels = frontWheels;

		foreach(WheelCollider wheel in frontWheels)
			wheel.steerAngle = 0;

		currentSteerRatio = maxSteerRatio;
	}
	
	// Called on every frame. Detects a turned over vehicle and resets the transform and rotation of AI vehicles after a delay
	void Update()
	{
		if (!turnedOver) {
			float zRotation = transform.localEulerAngles.z;
			
			// localEulerAngles.z is in [0, 360), so this means a roll of more than 60° either way.
			if (zRotation > 60 && zRotation < 300) {
				turnedOver = true;
				// Only AI vehicles get a reset deadline. Player vehicles show a crash message and
				// stay turnedOver, since the reset below skips them.
				if (!playerControlled)
					resetTimer = resetTime + Time.fixedTime;
				else 
					((InGameGUI) Camera.main.GetComponent(typeof(InGameGUI))).ErrorMessage(enumErrorMessageType.Crash);
			}
		} else {
			if (!playerControlled && Time.fixedTime > resetTimer) {
				throttle = 0;
				steer = 0;
				// LookRotation keeps the heading but clears roll and pitch. The 0.5 lift keeps the
				// body off the ground.
				transform.rotation = Quaternion.LookRotation(transform.forward);
				transform.position = transform.position + Vector3.up * 0.5F;
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				resetTimer = 0;
				turnedOver = false;
			}
		}
	}
	
	// Called on every physics frame
	void FixedUpdate()
	{
		// m/s to km/h (×3.6) and mph (×2.237). maxSpeed, maxReverseSpeed and gearSpeeds are all
		// compared with the km/h value.
		currentSpeed = rigidbody.velocity.magnitude * 3.6F;
		currentSpeedMPH = rigidbody.velocity.magnitude * 2.237F;
		currentVelocity = transform.InverseTransformDirection(rigidbody.velocity).z;
		
		// A small threshold so slight backward drift does not count as reversing.
		if (currentVelocity < -0.2F)
			reverse = true;
		else 
			reverse = false;
		
		UpdateGear();
		ApplyInputs();
	}
	
	/// <summary>
	/// Setups the center of mass, the point where all vehicle forces originate from.
	/// </summary>
	public virtual void SetupCenterOfMass()
	{
		if (centerOfMass != null)
			rigidbody.centerOfMass = centerOfMass.localPosition;
	}
	
	/// <summary>
	/// Setups the gears, divides the maximum speed up into  gears.
	/// </summary>
	public virtual void SetupGears()
	{
		// Thresholds are cumulative steps of max/6 while max shrinks by 1/8 per gear. With 90: 15,
		// 28.125, 39.61 and so on.
		gearSpeeds = new float[numberOfGears];
		
		float max = maxSpeed;
		
		for (int i = 0 ; i < numberOfGears ; i++)
		{
			if (i > 0)
				gearSpeeds[i] = (max / 6) + gearSpeeds[i - 1];
			else
				gearSpeeds[i] = (max / 6);
			
			max = max - (max / 8);
		}
	}
	
	/// <summary>
	/// Updates the gear with speed data.
	/// </summary>
	public virtual void UpdateGear()
	{
		int gear = 0;
		
		// Stops before the last threshold, so currentGear ranges from 0 to numberOfGears-1.
		for (int i = 0 ; i < gearSpeeds.Length - 1 ; i++)
		{
			if (currentSpeed > gearSpeeds[i])
				gear = i + 1;
		}
		
		currentGear = gear;
	}
	
	/// <summary>
	/// Apply controls to vehicle, braking / throttle.
	/// </summary>
	public virtual void ApplyInputs()
	{
		if (!braking && !handbrake) {
			// currentSpeed is a magnitude, so the reverse limit uses currentVelocity for
			// direction.
			if (currentSpeed > maxSpeed || ( currentSpeed > maxReverseSpeed && currentVelocity < 0))
				wheelMotorTorque = 0;
			else 
				wheelMotorTorque = engineTorque * throttle;
			
			wheelBreakTorque = 0;
		} else {
			wheelMotorTorque = 0;
			
			// Handbrake brakes at 1.25× brakeTorque. Torques reach only the driving wheels.
			if (handbrake)
				wheelBreakTorque = brakeTorque * 1.25F;
			else
				wheelBreakTorque = brakeTorque;
		}
		
		foreach(WheelCollider wheel in drivingWheels) {
			wheel.motorTorque = wheelMotorTorque;
			wheel.brakeTorque = wheelBreakTorque;
		}
		
		// Linear from maxSteerRatio at standstill to minSteerRatio at maxSpeed: 40° at 0 km/h, 25°
		// at 45, 10° at 90 by default.
		currentSteerRatio = maxSteerRatio - ((maxSteerRatio - minSteerRatio) * (currentSpeed / maxSpeed));

		foreach(WheelCollider wheel in frontWheels)
		{
			// Steer input within ±0.025 lets the wheels return to straight.
			if (Mathf.Abs(steer) > 0.025F)
				wheel.steerAngle = Mathf.Lerp(wheel.steerAngle, (steer * currentSteerRatio), Time.deltaTime * steerDelay);
			else
				wheel.steerAngle = Mathf.Lerp(wheel.steerAngle, 0, Time.deltaTime * steerToForwardDelay);
		}
	}
	
	/// <summary>
	/// Set the vehicle throttle speed
	/// </summary>
	/// <param name="t">Throttle amount</param>
	public virtual void SetThrottle(float t) 
	{
		throttle = t;
	}
	
	/// <summary>
	/// Set the vehicle steer amount
	/// </summary>
	/// <param name="s"> Steer amount, between -1 and 1</param>
	public virtual void SetSteer(float s) 
	{
		steer = s;
	}
	
	/// <summary>
	/// Set the vehicle brake
	/// </summary>
	/// <param name="b">Brake pressed</param>
	public virtual void SetBrake(bool b) 
	{
		braking = b;
	}
	
	/// <summary>
	/// Set the vehicle audio horn to on or off
	/// </summary>
	/// <param name="h">Horn enabled</param>
	public virtual void SetHorn(bool h) 
	{
		horn = h;
	}
	
	/// <summary>
	/// Set the vehicle handbrake
	/// </summary>
	/// <param name="hb">Handbrake pressed</param>
	public virtual void SetHandbrake(bool hb) 
	{
		handbrake = hb;
	}	
}
