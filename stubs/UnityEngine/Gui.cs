// Stand-in for the immediate-mode GUI: nothing is rendered; every item drawn in a Repaint event is
// recorded in screen pixels (GUI.matrix and groups applied, groups clip), and a Button is true in
// the MouseUp event of a tap that falls in it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only these members exist here, while Unity's EventType also has MouseDrag, KeyDown, KeyUp,
	/// ScrollWheel and others, so code that tests for those events will not compile against this
	/// stub.
	/// </summary>
	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8, repaint = 7 }

	public class Event
	{
		public static Event current;
		public EventType type;
		public Vector2 mousePosition;
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	[Serializable]
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	[Serializable]
	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
		public RectOffset margin = new RectOffset(), padding = new RectOffset(), border = new RectOffset();
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public float fixedWidth, fixedHeight;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name; normal = other.normal; hover = other.hover; active = other.active;
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			border = other.border; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
		}

		/// <summary>Size of the content: a character is taken as half the font size wide (no fonts are loaded).</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13;
			string text = content?.text ?? "";
			return new Vector2(text.Length * size * 0.5f + padding.left + padding.right, size * 1.2f + padding.top + padding.bottom);
		}
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
	}

	public static class GUI
	{
		static readonly Stack<Rect> sGroups = new Stack<Rect>();
		static readonly Stack<Vector2> sGroupOffsets = new Stack<Vector2>();
		static MonoBehaviour sCaller;
		static int sDepth;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static string tooltip = "";
		public static Color color = Color.white;

		/// <summary>The caller's drawing order: lower depth draws on top, as in the engine.</summary>
		public static int depth
		{
			get { return sDepth; }
			set { sDepth = value; if (sCaller != null) sCaller.guiDepth = value; }
		}

		internal static void BeginCall(MonoBehaviour caller)
		{
			sCaller = caller; sDepth = caller.guiDepth; matrix = Matrix4x4.identity; sGroups.Clear(); sGroupOffsets.Clear();
			if (Event.current.type == EventType.Layout) tooltip = "";
		}
		internal static void EndCall() { sCaller = null; }

		/// <summary>The rect on the screen: group offsets, then the GUI matrix, clipped by the open groups.</summary>
		internal static Rect ToScreen(Rect r, bool clip)
		{
			if (sGroups.Count > 0) { r.x += sGroupOffsets.Peek().x; r.y += sGroupOffsets.Peek().y; }
			Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0)), b = matrix.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0));
			var screen = new Rect(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
			if (clip && sGroups.Count > 0)
			{
				Rect g = sGroups.Peek();
				float x0 = Math.Max(screen.x, g.x), y0 = Math.Max(screen.y, g.y), x1 = Math.Min(screen.xMax, g.xMax), y1 = Math.Min(screen.yMax, g.yMax);
				screen = new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0));
			}
			return screen;
		}

		internal static void Record(string kind, Rect position, string text)
		{
			Rect screen = ToScreen(position, true);
			if (sGroups.Count > 0 && (screen.width <= 0 || screen.height <= 0)) return;
			Engine.Record(new DrawItem { Kind = kind, Rect = screen, Text = text ?? "", Depth = sDepth });
		}

		static string Name(Texture t) => t == null ? "" : t.name;

		public static void DrawTexture(Rect position, Texture image) { Record("texture", position, Name(image)); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }

		public static void Label(Rect position, string text) { Record("label", position, text); }
		/// <summary>
		/// The style is ignored here, while Unity draws the label with it. The same holds for the
		/// style arguments of Box, TextField and TextArea.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, text); }
		public static void Label(Rect position, Texture image) { Record("label", position, Name(image)); }
		public static void Box(Rect position, string text) { Record("box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Record("box", position, text); }

		public static bool Button(Rect position, string text) => Button(position, new GUIContent(text), null);
		public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
		/// <summary>
		/// Unity's button returns true only when the press also began on it, with MouseDown and
		/// then MouseUp both inside. Here any MouseUp whose position falls in the clipped screen
		/// rect counts, with no MouseDown needed.
		/// </summary>
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Rect screen = ToScreen(position, true);
			Vector2 mouse = Event.current.mousePosition;
			bool over = screen.Contains(mouse);
			if (over && Event.current.type == EventType.Repaint && !string.IsNullOrEmpty(content.tooltip)) tooltip = content.tooltip;
			Record("button", position, string.IsNullOrEmpty(content.text) ? (style?.normal.background != null ? style.normal.background.name : style?.name) : content.text);
			return over && Event.current.type == EventType.MouseUp;
		}

		/// <summary>
		/// This always returns the text it was given and applies no typing, unlike Unity, which
		/// returns the edited string.
		/// </summary>
		public static string TextField(Rect position, string text) { Record("text", position, text); return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { Record("text", position, text); return text; }
		public static string TextArea(Rect position, string text) { Record("text", position, text); return text; }
		public static string TextArea(Rect position, string text, GUIStyle style) { Record("text", position, text); return text; }

		public static void BeginGroup(Rect position)
		{
			Rect clip = ToScreen(position, true);
			Vector2 offset = sGroups.Count > 0 ? sGroupOffsets.Peek() : Vector2.zero;
			sGroupOffsets.Push(new Vector2(offset.x + position.x, offset.y + position.y));
			sGroups.Push(clip);
		}
		public static void EndGroup() { if (sGroups.Count > 0) { sGroups.Pop(); sGroupOffsets.Pop(); } }
	}

	public static class GUILayout
	{
		static float sNextY;
		public static void Label(string text)
		{
			if (Event.current.type == EventType.Layout) sNextY = 0;
			GUI.Label(new Rect(0, sNextY, text.Length * 7, 20), text);
			if (Event.current.type == EventType.Repaint) sNextY += 20;
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			Matrix4x4 m = Matrix4x4.TRS(new Vector3(pivot.x, pivot.y, 0), Quaternion.Euler(0, 0, angle), Vector3.one) * Matrix4x4.TRS(new Vector3(-pivot.x, -pivot.y, 0), Quaternion.identity, Vector3.one);
			GUI.matrix = m * GUI.matrix;
		}
	}

	public static class Graphics
	{
		public static void DrawTexture(Rect screenRect, Texture texture) { GUI.DrawTexture(screenRect, texture); }
		/// <summary>
		/// The sourceRect and the four borders are ignored here, and the whole texture is recorded
		/// at screenRect. Unity draws only the source part and keeps the borders unstretched.
		/// </summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder) { GUI.DrawTexture(screenRect, texture); }
	}
}
