/*
 * Tracks marked objects with an icon index for each and draws the icons over the minimap camera's
 * view in each GUI pass. Awake registers the component with Global and takes the camera on the
 * same object. OnDestroy clears Global's entry only while it still points here. Other code marks
 * objects through AddGameObject and RemoveGameObject.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the minimap camera and draws an icon over each marked object in its view.
/// </summary>
[AddComponentMenu("Harbor Forge/Gamelogic/Minimap")]
[System.Serializable]
public class Minimap : MonoBehaviour {

	// Indexed by Global.MINIMAP_ICON_GREEN, MINIMAP_ICON_RED and MINIMAP_ICON_FLAG.
	public		Texture2D[] icons;
	public		float iconSize = 16;
	
	private 	Dictionary<GameObject, int> markedObjects = new Dictionary<GameObject, int>();
	private 	Camera minimapCamera;
	
	public virtual void Awake (){
		Global.SetMinimap(this);
		minimapCamera = GetComponent(typeof(Camera)) as Camera;
	}
	
	public virtual void OnDestroy (){
		if (Global.GetMinimap() == this)
			Global.SetMinimap(null);
	}
	
	public virtual void AddGameObject (GameObject go, int icon){
		// Assigning by key means an object marked twice keeps only its latest icon, with no
		// duplicate entry.
		markedObjects[go] = icon;
	}
	
	public virtual void RemoveGameObject (GameObject go){
		markedObjects.Remove(go);
	}
	
	public virtual void OnGUI (){
		if (!minimapCamera.enabled)
			return;
		foreach (KeyValuePair<GameObject, int> marked in markedObjects){
			// A destroyed object tests false and is skipped, but it stays in the dictionary until
			// RemoveGameObject is called.
			if (!marked.Key)
				continue;
			Vector3 point = minimapCamera.WorldToScreenPoint(marked.Key.transform.position);
			// z is the depth in front of the camera, so objects behind it are not drawn; screen y
			// counts up from the bottom while GUI y counts down, hence Screen.height minus y.
			if (point.z > 0)
				GUI.DrawTexture(new Rect(point.x - iconSize / 2, Screen.height - point.y - iconSize / 2, iconSize, iconSize), icons[marked.Value]);
		}
	}
}
