using UnityEngine;

[AddComponentMenu("Harbor Forge/Other/Random Material")]
[System.Serializable]
public class RandomMaterial : MonoBehaviour {

	public 	Material[] 	materialList;
	public	GameObject	target;

	public  virtual void  Start (){
		// First, check if there are any materials defined in the material list
		if (materialList == null || materialList.Length == 0) return;
		
		// Get random number from the material list
		var rndColorID = Random.Range(0, materialList.Length);
		
		// Finally, assign the chosen material
		target.renderer.material = materialList[rndColorID];
		
	}

	public  virtual void  Update (){
	}

}
