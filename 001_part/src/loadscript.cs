/*
 * Centres a GUIText on screen once at startup and sets its text to the localized "LOADING" string
 * from Language.Get. Update and Main do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class loadscript : MonoBehaviour
{
    public void Start() {
        int screenwidth;
        Vector2 temppixeloffset;
        // pixelOffset is a Vector2 struct, so a copy is edited and written back. Integer halving
        // puts a 1366-wide screen's centre at 683.
        screenwidth = Screen.width / 2;
        temppixeloffset = (( GUIText ) gameObject.GetComponent( typeof( GUIText ) )).pixelOffset;
        temppixeloffset.x = screenwidth;
        (( GUIText ) gameObject.GetComponent( typeof( GUIText ) )).pixelOffset = temppixeloffset;
        int screenheight;
        Vector2 temppixeloffset_2;
        screenheight = Screen.height / 2;
        temppixeloffset_2 = (( GUIText ) gameObject.GetComponent( typeof( GUIText ) )).pixelOffset;
        temppixeloffset_2.y = screenheight;
        (( GUIText ) gameObject.GetComponent( typeof( GUIText ) )).pixelOffset = temppixeloffset_2;
        (( GUIText ) gameObject.GetComponent( typeof( GUIText ) )).text = Language.Get( "LOADING" );
    }
    public void Update() {
    }
    public void Main() {
    }
}
