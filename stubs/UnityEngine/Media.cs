// Stand-in for the Unity engine (not rebuilt): nothing is drawn or played. Cameras, audio, renderers,
// animations, texts and textures keep the settings the scripts give them and what they read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public static Camera main { get { GameObject g = Engine.scene.Find(o => o && o.tag == "MainCamera" && o.activeInHierarchy && o.camera && o.camera.enabled); return g ? g.camera : null; } }
		public static Camera mainCamera { get { return main; } }
		/// <summary>Pixels from the bottom left, and depth along the camera's forward.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float tv = (float)Math.Tan(fieldOfView / 2 * Mathf.Deg2Rad), th = tv * aspect;
			return new Vector3((l.x / (l.z * th) + 1) / 2 * Screen.width, (l.y / (l.z * tv) + 1) / 2 * Screen.height, l.z);
		}
	}

	public class AudioClip : Object { }

	public enum AudioRolloffMode { Logarithmic, Linear, Custom }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake = true, isPlaying;
		public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500, dopplerLevel = 1;
		public AudioRolloffMode rolloffMode;
		/// <summary>The clip last started by Play or PlayOneShot (nothing is heard).</summary>
		public AudioClip lastPlayed;
		/// <summary>
		/// isPlaying stays true until Stop is called, because no clip ever ends here. In Unity it
		/// turns false once a clip that does not loop has finished.
		/// </summary>
		public void Play() { isPlaying = clip; lastPlayed = clip; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { lastPlayed = c; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		internal override void Cloned() { material = new Material { name = material.name, color = material.color }; }
	}

	public class MeshRenderer : Renderer { }

	public class AnimationClip : Object { }

	public class AnimationState
	{
		public string name;
		public static implicit operator bool(AnimationState s) { return s != null; }
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		/// <summary>The state last played, until Stop.</summary>
		public string playing;
		public void AddClip(AnimationClip clip, string newName) { states[newName] = new AnimationState { name = newName }; }
		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
		public bool Play(string name) { if (!states.ContainsKey(name)) return false; playing = name; return true; }
		/// <summary>
		/// The state counts as playing until Stop or another Play, whereas Unity stops a clip that
		/// does not loop at its end.
		/// </summary>
		public bool IsPlaying(string name) { return playing == name; }
		public void Stop() { playing = null; }
		internal override void Cloned() { states = new Dictionary<string, AnimationState>(states); }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public Vector2 pixelOffset;
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
		public Rect pixelInset;
	}
}
