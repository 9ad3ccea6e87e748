// Stand-in for the Unity engine (not rebuilt): immediate-mode GUI. Nothing is drawn; what OnGUI drew
// in the last frame is listed in GUI.drawn for the host, and a button returns true when the host
// clicked it, found by its text or its texture's resource path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class GUIStyle
	{
		public string name = string.Empty;
		public static implicit operator GUIStyle(string name) { return new GUIStyle { name = name }; }
	}

	public class GUISkin : Object
	{
		public GUIStyle button = "button", label = "label", box = "box";
		public GUIStyle[] customStyles = new GUIStyle[0];
	}

	public class GUIContent
	{
		public string text = string.Empty, tooltip = string.Empty;
		public Texture image;
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(Texture image) { this.image = image; }
	}

	public class GUILayoutOption { }

	public enum EventType { Repaint }

	/// <summary>The event OnGUI handles: the stand-in runs one OnGUI pass a frame, the repaint.</summary>
	public class Event
	{
		public static readonly Event current = new Event();
		/// <summary>
		/// The event type is always Repaint and OnGUI runs once a frame. In Unity, OnGUI is also
		/// called with Layout and with each input event.
		/// </summary>
		public EventType type = EventType.Repaint;
	}

	public static class GUI
	{
		/// <summary>One thing OnGUI drew: its kind (Label, Box, Button, Texture), text or texture, tooltip and style.</summary>
		public struct Drawn
		{
			public string kind, text, tooltip, style;
			public float alpha;
			public override string ToString() { return kind + " \"" + text + "\"" + (string.IsNullOrEmpty(tooltip) ? "" : " tooltip " + tooltip) + (string.IsNullOrEmpty(style) ? "" : " style " + style); }
		}

		public static List<Drawn> drawn = new List<Drawn>();
		static List<Drawn> drawing = new List<Drawn>();
		static string click;
		static GUISkin skinSet, defaultSkin = new GUISkin();
		public static Color color = Color.white;
		public static int depth;
		public static string tooltip = string.Empty;

		public static GUISkin skin { get { return skinSet ? skinSet : defaultSkin; } set { skinSet = value; } }

		/// <summary>The host clicks the button with this text or texture in the next GUI pass.</summary>
		public static void Click(string target) { click = target; }

		internal static void BeginFrame() { drawing = new List<Drawn>(); }
		internal static void BeginCall() { skinSet = null; color = Color.white; }
		internal static void EndFrame() { drawn = drawing; click = null; }
		internal static void Reset() { drawn = new List<Drawn>(); drawing = new List<Drawn>(); click = null; tooltip = string.Empty; }

		static string Name(Texture t) { return t ? t.name : string.Empty; }

		internal static bool Draw(string kind, GUIContent content, GUIStyle style)
		{
			string text = content.image ? Name(content.image) : content.text;
			drawing.Add(new Drawn { kind = kind, text = text, tooltip = content.tooltip, style = style?.name, alpha = color.a });
			if (kind != "Button" || click == null || click != text) return false;
			click = null;
			return true;
		}

		public static void BeginGroup(Rect r) { }
		public static void EndGroup() { }
		public static void Box(Rect r, string text) { Draw("Box", new GUIContent(text), null); }
		public static void Box(Rect r, string text, GUIStyle style) { Draw("Box", new GUIContent(text), style); }
		public static void Label(Rect r, string text, GUIStyle style) { Draw("Label", new GUIContent(text), style); }
		public static bool Button(Rect r, Texture image) { return Draw("Button", new GUIContent(image), null); }
		public static void DrawTexture(Rect r, Texture image) { Draw("Texture", new GUIContent(image), null); }
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend) { DrawTexture(r, image); }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static void BeginArea(Rect r) { }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] o) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] o) { }
		public static void EndVertical() { }
		/// <summary>
		/// The position comes back unchanged because nothing can scroll here, whereas Unity returns
		/// the new position after the user scrolls.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] o) { return pos; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Space(float pixels) { }
		public static void Label(string text, params GUILayoutOption[] o) { GUI.Draw("Label", new GUIContent(text), null); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] o) { GUI.Draw("Label", new GUIContent(text), style); }
		public static void Box(Texture image, params GUILayoutOption[] o) { GUI.Draw("Box", new GUIContent(image), null); }
		public static bool Button(Texture image, params GUILayoutOption[] o) { return GUI.Draw("Button", new GUIContent(image), null); }
		public static bool Button(GUIContent content, params GUILayoutOption[] o) { return GUI.Draw("Button", content, null); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] o) { return GUI.Draw("Button", content, style); }
		public static float HorizontalSlider(float value, float min, float max, params GUILayoutOption[] o)
		{
			GUI.Draw("Slider", new GUIContent(value.ToString()), null);
			// The value comes back as it was passed in, since the host cannot drag a slider here,
			// whereas Unity returns the dragged value.
			return value;
		}
	}
}
