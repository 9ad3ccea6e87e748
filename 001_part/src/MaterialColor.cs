/*
 * At start, tints each target's material with the color at the same index in colors, pairing the
 * two arrays by position.
 */
using UnityScript.Lang;
using UnityEngine;

[UnityEngine.AddComponentMenu("Harbor Forge/Other/Material Coloring")]
[System.Serializable]
public class MaterialColor : MonoBehaviour
{
	public Color[] colors;
	public GameObject[] targets;
	
	public virtual void  Start(){
		
		int i = 0;
		foreach (GameObject go in targets){

			go.renderer.material.color = colors[i];
			i++;			
			
		}
		
	}
}
