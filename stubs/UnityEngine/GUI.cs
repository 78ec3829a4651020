// Stand-in for the Unity engine (namespace UnityEngine): the immediate-mode GUI (IMGUI), recorded each frame as a text screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine {
public class GUIContent {
	public string text = "", tooltip = "";
	public Texture image;
	public GUIContent() {}
	public GUIContent(string text) { this.text = text; }
	public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
}

public class Event {
	public EventType type;
	public KeyCode keyCode;
	public char character;
	internal Vector2 screenMouse; // in screen GUI space (top-left origin)
	public static Event current { get; internal set; }
	// Relative to the current window or scroll view, as Unity gives it.
	public Vector2 mousePosition { get { return screenMouse - GUI.offset; } }
	public void Use() { type = EventType.Used; }
	internal bool isMouse { get { return type == EventType.MouseDown || type == EventType.MouseUp; } }
}

public enum EventType { MouseDown, MouseUp, MouseMove, MouseDrag, KeyDown, KeyUp, ScrollWheel, Repaint, Layout, Used, [Obsolete] keyDown = KeyDown }
public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
public enum TextClipping { Overflow, Clip }
public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

public class GUI {
	public delegate void WindowFunction(int id);
	const int Plain = int.MinValue; // "window id" of controls outside any window

	static GUISkin skinSet, defaultSkin;
	public static GUISkin skin {
		get { return skinSet != null ? skinSet : defaultSkin ?? (defaultSkin = new GUISkin { name = "GameSkin" }); }
		set { skinSet = value; }
	}
	public static Color color = Color.white;
	public static bool enabled = true;
	public static int depth;
	public static string tooltip = "";

	// Per-pass state: where contents go (window / scroll view offset), what is visible, which window is drawing.
	internal static Vector2 offset;
	static Rect clip;
	static int window, kbIndex;
	static string nextName, focus, hot;
	static int underMouse; // window under the mouse (Plain if none): only its controls see the mouse
	static float layoutY;
	static readonly Stack<(Vector2, Rect)> scrollViews = new Stack<(Vector2, Rect)>();

	class Win { public int id; public Rect rect; public WindowFunction func; public string title; public GUISkin skin; public Color color; public bool enabled; }
	static List<Win> windows = new List<Win>(), lastWindows = new List<Win>();
	static readonly List<int> zOrder = new List<int>(); // window ids, back to front
	internal static List<GUIScreen.Control> recorded = new List<GUIScreen.Control>();

	// One OnGUI pass with event e: the scripts' OnGUI, then the windows they asked for.
	internal static void Pass(Event e, Action callOnGUI) {
		Event.current = e;
		skinSet = null; color = Color.white; enabled = true; depth = 0; tooltip = "";
		offset = Vector2.zero; clip = new Rect(0, 0, Screen.width, Screen.height); window = Plain; kbIndex = 0; layoutY = 0;
		nextName = null; scrollViews.Clear(); windows = new List<Win>(); recorded = new List<GUIScreen.Control>();
		underMouse = Plain;
		foreach (int id in zOrder) foreach (Win w in lastWindows) if (w.id == id && w.rect.Contains(e.screenMouse)) underMouse = id;
		if (e.type == EventType.MouseDown && underMouse != Plain) FocusWindow(underMouse);
		callOnGUI();
		zOrder.RemoveAll(id => !windows.Any(w => w.id == id));
		var order = windows.OrderBy(w => zOrder.IndexOf(w.id)).ToList();
		if (e.isMouse || e.type == EventType.KeyDown) order.Reverse(); // input goes to the front window first
		string outerTip = tooltip;
		foreach (Win w in order) {
			window = w.id; offset = new Vector2(w.rect.x, w.rect.y); clip = Intersect(new Rect(0, 0, Screen.width, Screen.height), w.rect);
			kbIndex = 0; skinSet = w.skin; color = w.color; enabled = w.enabled; tooltip = ""; nextName = null; scrollViews.Clear();
			Record("Window", clip, new GUIContent(w.title), null);
			try { w.func(w.id); } catch (Exception ex) { Console.WriteLine(ex); }
		}
		tooltip = outerTip;
		lastWindows = windows;
		GUIScreen.Controls = recorded.OrderBy(c => c.layer).ToList();
		if (e.type == EventType.MouseUp) hot = null;
	}

	static Rect Intersect(Rect a, Rect b) {
		float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
		return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, b.xMax) - x), Math.Max(0, Math.Min(a.yMax, b.yMax) - y));
	}
	// A rect of the current window / scroll view, on screen and cut to what is visible.
	static Rect Place(Rect r) { return Intersect(new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height), clip); }
	static bool Hover(Rect sr) { return window == underMouse && sr.Contains(Event.current.screenMouse); }
	static bool Hit(Rect sr) { return enabled && Event.current.isMouse && Hover(sr); }
	static string TakeName() { string n = nextName; nextName = null; return n; }

	// Draws a control: lists it (unless unseen or `listed` is false) and shows its tooltip while hovered.
	static void Record(string kind, Rect sr, GUIContent c, string value, bool focused = false, bool listed = true) {
		if (c.tooltip != null && c.tooltip.Length > 0 && Hover(sr)) tooltip = c.tooltip;
		if (!listed || sr.width <= 0 || sr.height <= 0) return;
		recorded.Add(new GUIScreen.Control { Kind = kind, Rect = sr, Text = c.text ?? "", Tooltip = c.tooltip ?? "", Image = c.image != null ? c.image.name : null,
			Enabled = enabled, Value = value, Focused = focused, layer = window == Plain ? -1 : zOrder.IndexOf(window) });
	}

	// A button-like control: pressed on MouseDown inside it, true on the MouseUp that follows inside it.
	static bool Press(Rect sr, string kind) {
		Event e = Event.current;
		if (!Hit(sr)) return false;
		string id = window + kind + sr;
		if (e.type == EventType.MouseDown) { hot = id; e.Use(); }
		else if (hot == id) { hot = null; e.Use(); return true; }
		return false;
	}

	public static void Label(Rect position, string text) { Label(position, new GUIContent(text), skin.GetStyle("Label")); }
	public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
	public static void Label(Rect position, Texture image) { Label(position, new GUIContent { image = image }, skin.GetStyle("Label")); }
	public static void Label(Rect position, GUIContent content) { Label(position, content, skin.GetStyle("Label")); }
	public static void Label(Rect position, GUIContent content, GUIStyle style) {
		// A label with neither text nor image is a bare style background: nothing to read.
		Record("Label", Place(position), content, null, false, content.image != null || !string.IsNullOrEmpty(content.text));
	}

	public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) {
		if (image != null) Record("Texture", Place(position), new GUIContent(image.name), null);
	}

	public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.GetStyle("Button")); }
	public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
	public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.GetStyle("Button")); }
	public static bool Button(Rect position, GUIContent content, GUIStyle style) {
		TakeName();
		Rect sr = Place(position);
		bool clicked = Press(sr, "Button");
		Record("Button", sr, content, null);
		return clicked;
	}

	public static bool Toggle(Rect position, bool value, string text, GUIStyle style) {
		TakeName();
		Rect sr = Place(position);
		if (Press(sr, "Toggle")) value = !value;
		Record("Toggle", sr, new GUIContent(text), value ? "on" : "off");
		return value;
	}

	public static string TextField(Rect position, string text) { return DoText("TextField", position, text, '\0', skin.GetStyle("TextField")); }
	public static string TextField(Rect position, string text, GUIStyle style) { return DoText("TextField", position, text, '\0', style); }
	public static string PasswordField(Rect position, string password, char maskChar) { return DoText("PasswordField", position, password, maskChar, skin.GetStyle("TextField")); }
	public static string TextArea(Rect position, string text) { return DoText("TextArea", position, text, '\0', skin.GetStyle("TextArea")); }

	// A text field: a click focuses it; while focused it takes typed characters (Backspace deletes, Return is a new line in a TextArea).
	static string DoText(string kind, Rect position, string text, char mask, GUIStyle style) {
		string id = TakeName() ?? "\0" + window + "#" + kbIndex;
		kbIndex++;
		Rect sr = Place(position);
		Event e = Event.current;
		text = text ?? "";
		if (Hit(sr) && e.type == EventType.MouseDown) { focus = id; e.Use(); }
		else if (enabled && focus == id && e.type == EventType.KeyDown) {
			if (e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); e.Use(); }
			else if (e.keyCode == KeyCode.Return && kind == "TextArea") { text += "\n"; e.Use(); }
			else if (e.character >= ' ') { text += e.character; e.Use(); }
		}
		Record(kind, sr, new GUIContent(), mask != '\0' ? new string(mask, text.Length) : text, focus == id);
		return text;
	}

	// Keeps value within left..right - size, as Unity's scrollbar does; the meter shows as value + size.
	public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue) {
		return HorizontalScrollbar(position, value, size, leftValue, rightValue, skin.GetStyle("HorizontalScrollbar"));
	}
	public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style) {
		TakeName();
		value = Mathf.Clamp(value, Math.Min(leftValue, rightValue), Math.Max(leftValue, rightValue - size));
		Record("Scrollbar", Place(position), new GUIContent(), value + " +" + size + " of " + leftValue + ".." + rightValue);
		return value;
	}

	// Contents of viewRect drawn in position, scrolled by scrollPosition; a vertical scrollbar when they are taller.
	// A click on the bar above or below its thumb scrolls a page, as Unity's does.
	public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) {
		TakeName();
		Rect sr = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
		float visW = position.width, h = position.height, range = viewRect.height - h;
		if (range > 0) {
			float barW = skin.GetStyle("VerticalScrollbar").fixedWidth;
			visW -= barW;
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, range);
			float thumbH = Math.Max(h * h / viewRect.height, 10), thumbY = sr.y + (h - thumbH) * scrollPosition.y / range;
			Rect up = Intersect(new Rect(sr.x + visW, sr.y, barW, thumbY - sr.y), clip);
			Rect down = Intersect(new Rect(sr.x + visW, thumbY + thumbH, barW, sr.yMax - thumbY - thumbH), clip);
			if (Hit(up) && Event.current.type == EventType.MouseDown) { scrollPosition.y = Math.Max(0, scrollPosition.y - h); Event.current.Use(); }
			if (Hit(down) && Event.current.type == EventType.MouseDown) { scrollPosition.y = Math.Min(range, scrollPosition.y + h); Event.current.Use(); }
			Record("Scrollbar", up, new GUIContent("page up"), null);
			Record("Scrollbar", down, new GUIContent("page down"), null);
		}
		else scrollPosition.y = 0;
		scrollPosition.x = Mathf.Clamp(scrollPosition.x, 0, Math.Max(0, viewRect.width - visW));
		scrollViews.Push((offset, clip));
		clip = Intersect(clip, new Rect(sr.x, sr.y, visW, h));
		offset = new Vector2(sr.x - scrollPosition.x - viewRect.x, sr.y - scrollPosition.y - viewRect.y);
		return scrollPosition;
	}
	public static void EndScrollView() { (offset, clip) = scrollViews.Pop(); }

	// Windows are drawn after everything else, in their front-to-back order; contents are relative to the window rect.
	public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return Window(id, clientRect, func, text, skin.GetStyle("Window")); }
	public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style) {
		TakeName();
		windows.Add(new Win { id = id, rect = clientRect, func = func, title = text, skin = skinSet, color = color, enabled = enabled });
		if (!zOrder.Contains(id)) zOrder.Add(id);
		return clientRect;
	}
	public static void BringWindowToFront(int windowID) { zOrder.Remove(windowID); zOrder.Add(windowID); }
	public static void BringWindowToBack(int windowID) { zOrder.Remove(windowID); zOrder.Insert(0, windowID); }
	public static void FocusWindow(int windowID) { BringWindowToFront(windowID); }

	public static void SetNextControlName(string name) { nextName = name; }
	public static void FocusControl(string name) { focus = string.IsNullOrEmpty(name) ? null : name; }
	public static string GetNameOfFocusedControl() { return focus != null && focus[0] != '\0' ? focus : ""; }

	// GUILayout's top-level group: rects stacked down from the top of the screen.
	internal static Rect LayoutRect(GUIContent content, GUIStyle style) {
		Vector2 size = style.CalcSize(content);
		Rect r = new Rect(0, layoutY, size.x, size.y);
		layoutY += size.y;
		return r;
	}
	internal static void Forget() { focus = hot = null; zOrder.Clear(); lastWindows = new List<Win>(); }
}

public class GUILayoutUtility {
	public static Rect GetRect(GUIContent content, GUIStyle style) { return GUI.LayoutRect(content, style); }
}

// The host's view of the GUI: what OnGUI drew last frame, and clicks on it.
public static class GUIScreen {
	public class Control {
		public string Kind, Text, Tooltip, Image, Value; // Value: a field's text, a toggle's on/off, a scrollbar's position
		public Rect Rect; // on screen, GUI space (top-left origin)
		public bool Enabled, Focused;
		internal int layer; // -1 outside windows, else the window's place, back to front
	}
	public static List<Control> Controls = new List<Control>();

	// Called once a frame by the player loop: a Layout pass, one pass per input event (typed text before other keys), then Repaint.
	internal static void RunFrame(Action callOnGUI) {
		Vector2 mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		var events = new List<Event>();
		if (Input.mouseDownThisFrame[0]) events.Add(new Event { type = EventType.MouseDown });
		foreach (char ch in Input.inputString) {
			KeyCode k = ch == '\b' ? KeyCode.Backspace : ch == '\n' || ch == '\r' ? KeyCode.Return : KeyCode.None;
			if (k == KeyCode.None) events.Add(new Event { type = EventType.KeyDown, character = ch });
			else if (!Input.keysDownThisFrame.Contains(k)) events.Add(new Event { type = EventType.KeyDown, keyCode = k });
		}
		foreach (KeyCode k in Input.keysDownThisFrame) events.Add(new Event { type = EventType.KeyDown, keyCode = k });
		foreach (KeyCode k in Input.keysUpThisFrame) events.Add(new Event { type = EventType.KeyUp, keyCode = k });
		if (Input.mouseUpThisFrame[0]) events.Add(new Event { type = EventType.MouseUp });
		events.Insert(0, new Event { type = EventType.Layout });
		events.Add(new Event { type = EventType.Repaint });
		foreach (Event e in events) { e.screenMouse = mouse; GUI.Pass(e, callOnGUI); }
		Event.current = null;
	}

	// For the player loop's Reset: forget focus, pressed control and window order.
	internal static void Reset() { GUI.Forget(); Controls = new List<Control>(); }

	// A numbered listing: [N] Kind "text" (tooltip) x,y wxh, then the state.
	public static string Render() {
		var sb = new StringBuilder();
		for (int i = 0; i < Controls.Count; i++) {
			Control c = Controls[i];
			sb.AppendFormat("[{0}] {1} \"{2}\"", i, c.Kind, c.Text.Replace("\n", "\\n"));
			if (c.Tooltip.Length > 0) sb.AppendFormat(" ({0})", c.Tooltip);
			if (c.Image != null) sb.AppendFormat(" <{0}>", c.Image);
			sb.AppendFormat(" {0:F0},{1:F0} {2:F0}x{3:F0}", c.Rect.x, c.Rect.y, c.Rect.width, c.Rect.height);
			if (c.Kind == "Toggle") sb.Append(c.Value == "on" ? " [x]" : " [ ]");
			else if (c.Value != null) sb.Append(" = " + c.Value.Replace("\n", "\\n"));
			if (c.Focused) sb.Append(" (focused)");
			if (!c.Enabled) sb.Append(" (disabled)");
			sb.AppendLine();
		}
		return sb.ToString();
	}

	// Clicks control N of the last frame: the mouse goes to its centre, is pressed for one frame and released the next.
	public static void Click(int index) {
		Vector2 c = Controls[index].Rect.center;
		Input.SetMousePosition(new Vector3(c.x, Screen.height - c.y, 0));
		Input.SetMouseButton(0, true);
		Engine.Frame();
		Input.SetMouseButton(0, false);
		Engine.Frame();
	}
}
}
