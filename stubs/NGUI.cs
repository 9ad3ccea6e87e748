// Stand-in for the NGUI library (outside code): only the widgets and helpers the scripts call.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
	public string spriteName = string.Empty;

	// MainMenuHandler sends this message to a level button's sprite.
	public void SwitchSprite(string name) { spriteName = name; }
}

public class UITexture : MonoBehaviour
{
	public Texture mainTexture;
}

public static class NGUITools
{
	/// <summary>Activates or deactivates an object with its children.</summary>
	public static void SetActive(GameObject go, bool state) { if (go) go.SetActiveRecursively(state); }
	public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }
}
