using UnityEngine;

// Vehicle AI status
[System.Serializable]
public enum enumVehicleAIStatus
{
	Idle,
	Moving,
	PathBlocked,
	AtRedLight,
	Crashed,
	PathFinished
}

// Traffic light states
[System.Serializable]
public enum enumTrafficLightStatus
{
	NoLights, 
	Red, 
	RedYellow, 
	Green, 
	Yellow
}

// In game checkpoint types
[System.Serializable]
public enum checkpointType 
{
	Normal, 
	NormalWithProgressbar, 
	PassengerPickup, 
	PassengerDropOff, 
	PrecisionParking
}

// Vehicle error messages
[System.Serializable]
public enum enumErrorMessageType
{
	/// <summary>
	/// Crash is what Vehicle reports when a player-controlled vehicle rolls over.
	/// </summary>
	Crash,
	OffRoad,
	Accident, 
	Offence,
	Buoy,
	TimeOut
}
