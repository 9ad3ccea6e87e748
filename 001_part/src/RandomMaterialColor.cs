using UnityEngine;

[AddComponentMenu("Harbor Forge/Other/Random Material Color")]
[System.Serializable]
public class RandomMaterialColor : MonoBehaviour {
	
	public 	Color[] 	colors;
	public	GameObject	target;

	public  virtual void  Start (){
	
		// Get random number from the Colors array
		var rndColorID = Random.Range(0, colors.Length);
		
		// Finally, assign the material with the chosen random color
		target.renderer.material.color = colors[rndColorID];
	}
}
