/*
 * Draws a full-screen language picker with Unity's immediate-mode GUI: a header icon, then a
 * scrolling grid of flag buttons loaded from Resources, with the current language's flag first.
 * Choosing a flag switches the language, stores it under the PlayerPrefs key LANGUAGE_SELECTED,
 * shows the loading screen if one is set, and loads the level at build index start. Once that key
 * exists, OnGUI applies the stored choice and loads the level without waiting for a click.
 */
using UnityEngine;
public class LangGIU : MonoBehaviour
{
	private Vector2 scrollView;
	public GUISkin mySkin;
	
	// SET THE LOADING AFTER CHANGING LANGUAGE IS COMPLETE
	public GameObject loadingScreen;

	// LEVEL LOADED AFTER A LANGUAGE IS SELECTED
	public int start;
	private IAS IASScript;

	// NUMBER OF LANGUAGE SELECT BUTTONS IN EACH ROW
	public int widthenum = 5;

	void OnGUI() 
	{
		// Once the loading screen is active, no more of the picker is drawn.
		if (loadingScreen != null && loadingScreen.activeSelf)
		{
			return;
		}

		GUI.skin = mySkin;
		int yo = 0;
		
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height + yo));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();

		GUILayout.BeginHorizontal();
		GUILayout.Box((Texture)Resources.Load("lang_icon"),GUILayout.Height(100), GUILayout.Width(Screen.width));
		GUILayout.EndHorizontal();

		scrollView = GUILayout.BeginScrollView(scrollView, GUILayout.Height(Screen.height + yo - 100), GUILayout.Width(Screen.width));
		GUILayout.BeginHorizontal();
		int r = 1;

		// Button width splits the remaining screen among widthenum buttons; with a width of 1020
		// and widthenum 5, each is (1020-170)/5 = 170 wide and 102 high. A widthenum of zero
		// throws here.
		int sizee = (Screen.width - 170) / widthenum;
		GUILayout.Space(20);

		string current = Language.CurrentLanguage().ToString();

		// A choice saved earlier is applied on the first GUI pass and the level loaded at once.
		// The loading screen, when assigned, then ends drawing on later passes.
		if(PlayerPrefs.HasKey("LANGUAGE_SELECTED") == true)
		{
			Language.SwitchLanguage(PlayerPrefs.GetString("LANGUAGE_SELECTED"));
			if (loadingScreen != null)
				loadingScreen.SetActive(true);
			Application.LoadLevel(start);
		}

		// Unlike the other flags, this one saves the choice only when a loading screen is
		// assigned.
		if(GUILayout.Button((Texture)Resources.Load("Languages/Assets/"+current+"/Flag"),GUILayout.Height(sizee*.6f), GUILayout.Width(sizee)))
		{
			Language.SwitchLanguage(current);
			if (loadingScreen != null)
			{
				PlayerPrefs.SetString("LANGUAGE_SELECTED", Language.CurrentLanguage().ToString());
				PlayerPrefs.Save();
				Debug.Log("PLAYER PREFS? " + (PlayerPrefs.HasKey ("LANGUAGE_SELECTED")));
				loadingScreen.SetActive(true);
				GA.API.Design.NewEvent("Langauge Changed: " + Language.CurrentLanguage().ToString());

			}
			Application.LoadLevel(start);
		}
		GUILayout.Space(30);


		foreach (string item in Language.GetLanguages())
		{
			// r counts the flags in the current row, and a new row starts once it reaches
			// widthenum. With widthenum 5, the first row holds the current flag plus four others.
			if(r >= widthenum)
			{
				GUILayout.EndHorizontal();
				GUILayout.Space(20);
				GUILayout.BeginHorizontal();
				GUILayout.Space(20);
				r = 1;
			}
			else
			{
				r++;
			}
			if(item == current)
			{
				// The current language is skipped because it is already drawn first, so it must
				// not use up a slot in the row.
				r--;
			}
			else
			{
					if(GUILayout.Button((Texture)Resources.Load("Languages/Assets/"+item+"/Flag"),GUILayout.Height(sizee*.6f), GUILayout.Width(sizee)))
					{
						Language.SwitchLanguage(item);
						PlayerPrefs.SetString("LANGUAGE_SELECTED", Language.CurrentLanguage().ToString());
						PlayerPrefs.Save();
							Debug.Log("PLAYER PREFS? " + (PlayerPrefs.HasKey ("LANGUAGE_SELECTED")));
						if (loadingScreen != null)
						{
								
								loadingScreen.SetActive(true);
								GA.API.Design.NewEvent("Langauge Changed: " + Language.CurrentLanguage().ToString());
								
						}
						Application.LoadLevel(start);

					}
			   	GUILayout.Space(30);
			}
			

		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndArea ();	
		
	}

	void Start()
	{
		if(GameObject.Find("IAS"))
			   {
			GameObject IASGO = GameObject.Find("IAS");
				   IASScript = (IAS)IASGO.GetComponent("IAS");
		}
		

	}
	void Update ()
	{

	}
}
