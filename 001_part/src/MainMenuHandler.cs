/*
 * Routes UI clicks by the name of the object this script sits on. Each button gets its own copy,
 * and the name checks run one after another rather than as a chain. The first tap on Play Button
 * loads mission 1 directly. Later taps switch to the level panel by moving the two menu panels
 * along x and recolouring the twelve level buttons. Level buttons load their mission through the
 * main camera's c component once the previous mission is no longer LEVEL_STATUS_NOT_COMPLETED.
 * Awake needs objects named Main Camera, IAS, Level Select Panel and Play Button in the scene, or
 * the lookups fail.
 */
using MELRATEC.Enums;
using System;
using UnityEngine;

[Serializable]
public class MainMenuHandler : MonoBehaviour
{
	public c script;
	
	public IAS IASScript;
	
	public GameObject playButton;
	
	public virtual void Awake()
	{
		GameObject go = GameObject.Find("Main Camera");
		script = (c)go.GetComponent("c");
		GameObject go2 = GameObject.Find("IAS");
        this.IASScript = (IAS)go2.GetComponent("IAS");
		GameObject.Find("Level Select Panel").transform.Translate(new Vector3(1f, 0f, 0f));
		playButton = GameObject.Find("Play Button");
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void OnClick()
	{
		string levelName;
		if (gameObject.name == "Play Button")
		{
			// GotoLevel1 is empty only before the first tap, because the else branch stores a
			// value in it, so only the first-ever tap skips the level panel.
			if (!string.IsNullOrEmpty(PlayerPrefs.GetString("GotoLevel1")))
			{
				StartCoroutine(IASScript.GetAdvert(AdSize.Banner_320_50));
				AdmobAd.Instance().LoadInterstitialAd(true);
				script.menuID = 1;
				Vector3 menuPosition = GameObject.Find("Main Menu Panel").transform.position;
				// Panels are swapped by x position rather than by deactivating them: -5000 and
				// 5000 put a panel off screen and 0 shows it; Back Button reverses the move.
				menuPosition.x = -5000;
				GameObject.Find("Main Menu Panel").transform.position = menuPosition;
				Vector3 levelPosition = GameObject.Find("Level Select Panel").transform.position;
				levelPosition.x = 0;
				GameObject.Find("Level Select Panel").transform.position = levelPosition;
				playButton.SetActive(false);
				SetupButtons();
			}
			else
			{
				PlayerPrefs.SetString("GotoLevel1", "Something");
				Global.SetCurrentMission(1);
				script.LoadLevel(Global.GetLevelIDForMission(1));
			}
		}
		if (gameObject.name == "Banner Button")
		{
			if (IASScript.LoadedAdTexture)
			{
				Application.OpenURL(IASScript.LoadedAdInfo.AdUrl);
			}
			else
			{
				Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
			}
		}
		if (gameObject.name == "WalkthroughBut")
		{
			Application.OpenURL("http://youtu.be/7Sq56AjOoiU");
		}
		if (gameObject.name == "PlayMoreBut")
		{
			Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
		}
		if (gameObject.name.Contains("LevelButton"))
		{
			// A name like LevelButton7 leaves "7"; any remainder that is not an integer makes
			// int.Parse throw.
			levelName = gameObject.name.Replace("LevelButton", string.Empty);
			// The "1" check short-circuits first, so mission 1 is always playable and never looks
			// up status 0; for "5" the button works only if mission 4 is not
			// LEVEL_STATUS_NOT_COMPLETED.
			if (levelName == "1" || Global.GetMissionStatus(int.Parse(levelName) - 1) != Global.LEVEL_STATUS_NOT_COMPLETED)
			{
				script.PrepAd();
				Global.SetCurrentMission(int.Parse(levelName));
				script.LoadLevel(Global.GetLevelIDForMission(int.Parse(levelName)));
			}
		}
		if (gameObject.name == "Back Button")
		{
			script.menuID = 0;
			StartCoroutine(IASScript.GetAdvert(AdSize.Small_320_50));
			Vector3 menuPosition = GameObject.Find("Main Menu Panel").transform.position;
			menuPosition.x = 0;
			GameObject.Find("Main Menu Panel").transform.position = menuPosition;
			Vector3 levelPosition = GameObject.Find("Level Select Panel").transform.position;
			levelPosition.x = 5000;
			GameObject.Find("Level Select Panel").transform.position = levelPosition;
			playButton.SetActive(true);
		}
	}

	
	/// <summary>
	/// Buttons LevelButton1 to LevelButton12 must all exist.
	/// </summary>
	public virtual void SetupButtons()
	{
		for (int i = 1; i < 13; i++)
		{
			GameObject go = GameObject.Find("LevelButton" + i.ToString());
			Component component = go.GetComponent("UISprite");
			int status = Global.GetMissionStatus(i);
			int num = status;
			if (num == Global.LEVEL_STATUS_NOT_COMPLETED)
			{
				component.SendMessage("SwitchSprite", "button_level_not_completed");
			}
			else if (num == Global.LEVEL_STATUS_NO_STARS)
			{
				component.SendMessage("SwitchSprite", "button_level_0stars");
			}
			else if (num == Global.LEVEL_STATUS_1_STAR)
			{
				component.SendMessage("SwitchSprite", "button_level_1star");
			}
			else if (num == Global.LEVEL_STATUS_2_STARS)
			{
				component.SendMessage("SwitchSprite", "button_level_2stars");
			}
			else if (num == Global.LEVEL_STATUS_3_STARS)
			{
				component.SendMessage("SwitchSprite", "button_level_3stars");
			}
			else
			{
				component.SendMessage("SwitchSprite", "button");
            }
            // This runs after the status sprite is set, so a locked button always ends up with the
            // not-available sprite whatever its own status.
            if (i > 1)
			{
				int prevLevelStatus = Global.GetMissionStatus(i - 1);
				if (prevLevelStatus == Global.LEVEL_STATUS_NOT_COMPLETED)
				{
					component.SendMessage("SwitchSprite", "button_level_not_available");
				}
			}
		}
	}
	
}
