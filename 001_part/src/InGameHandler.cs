/*
 * Forwards a click on the object named MissionContinue to the InGameGUI component on Camera_Player
 * by calling its MissionBegin.
 */
using System;
using UnityEngine;

[Serializable]
public class InGameHandler : MonoBehaviour
{
	public InGameGUI script;
	
	public virtual void Awake()
	{
		GameObject go = GameObject.Find("Camera_Player");
		script = (InGameGUI)go.GetComponent("InGameGUI");
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void OnClick()
	{
		if (gameObject.name == "MissionContinue")
		{
			script.MissionBegin();
		}
	}
	
}
