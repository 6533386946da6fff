// Stand-in for the Unity engine's API (namespace UnityEngine): the immediate-mode GUI. Each call
// is recorded for the frame's screen view (EngineHost.ScreenView) and answers the frame's input.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only one anchor exists here, and nothing reads it; Unity's enum has nine and aligns text by
	/// them.
	/// </summary>
	public enum TextAnchor { MiddleCenter }
	/// <summary>
	/// Unity also has ScaleAndCrop, which this stub lacks.
	/// </summary>
	public enum ScaleMode { StretchToFill, ScaleToFit }

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
		public GUIStyleState active { get; } = new GUIStyleState();
		public Font font { get; set; }
		public TextAnchor alignment { get; set; }
		public RectOffset padding { get; set; }
	}

	public static class GUI
	{
		static readonly Stack<Vector2> groups = new Stack<Vector2>();
		static Vector2 offset;
		static string nextName, focused;

		public static bool enabled { get; set; }

		internal static void BeginFrame()
		{
			enabled = true;
			groups.Clear();
			offset = new Vector2(0, 0);
		}

		static Rect Show(string kind, Rect position, Texture texture, string text)
		{
			var rect = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
			EngineHost.screen.Add(new GuiElement { Kind = kind, Rect = rect, Texture = (object)texture == null ? null : texture.name, Text = text });
			nextName = null;
			return rect;
		}

		/// <summary>True when the GUI is enabled and this frame's click falls in the button.</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			var rect = Show("button", position, style.normal.background, text == "" ? null : text);
			if (!enabled || EngineHost.click == null || !rect.Contains(EngineHost.click.Value))
				return false;
			EngineHost.click = null;
			return true;
		}

		public static void DrawTexture(Rect position, Texture image) { Show("texture", position, image, null); }
		/// <summary>
		/// scaleMode and alphaBlend are ignored, unlike Unity, which fits or stretches the image
		/// and blends it by them.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { Show("texture", position, image, null); }
		public static void Box(Rect position, Texture image, GUIStyle style) { Show("box", position, image, null); }
		public static void Box(Rect position, string text, GUIStyle style) { Show("box", position, style.normal.background, text == "" ? null : text); }
		public static void Label(Rect position, string text, GUIStyle style) { Show("label", position, null, text); }

		/// <summary>The text, plus the frame's typed text when the field has focus, cut at maxLength.</summary>
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			if (nextName != null && nextName == focused && EngineHost.typed != null)
			{
				text += EngineHost.typed;
				EngineHost.typed = null;
			}
			if (text.Length > maxLength)
				text = text.Substring(0, maxLength);
			Show("textfield", position, style.normal.background, text);
			return text;
		}

		public static void SetNextControlName(string name) { nextName = name; }
		public static void FocusControl(string name) { focused = name; }

		public static void BeginGroup(Rect position)
		{
			groups.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}
		public static void EndGroup() { offset = groups.Pop(); }
	}
}
