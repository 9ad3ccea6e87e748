/*
 * Stretches a GUITexture's pixel inset to the full screen width and height once at startup,
 * leaving its x and y offsets as they were.
 */
using System;
using UnityEngine;

[Serializable]
public class menu_bg_resize : MonoBehaviour
{
    public void Start() {
        int screenwidth;
        Rect temppixelinset;
        screenwidth = Screen.width;
        // pixelInset is a Rect struct, so each edit is made on a copy and written back. The screen
        // size is read only once here.
        temppixelinset = (( GUITexture ) gameObject.GetComponent( typeof( GUITexture ) )).pixelInset;
        temppixelinset.width = screenwidth;
        (( GUITexture ) gameObject.GetComponent( typeof( GUITexture ) )).pixelInset = temppixelinset;
        int screenheight;
        Rect temppixelinset_2;
        screenheight = Screen.height;
        temppixelinset_2 = (( GUITexture ) gameObject.GetComponent( typeof( GUITexture ) )).pixelInset;
        temppixelinset_2.height = screenheight;
        (( GUITexture ) gameObject.GetComponent( typeof( GUITexture ) )).pixelInset = temppixelinset_2;
    }
    public void Update() {
    }
    public void Main() {
    }
}
