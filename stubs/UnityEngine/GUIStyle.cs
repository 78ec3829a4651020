// Stand-in for the Unity engine (namespace UnityEngine): IMGUI styles and skins; text is measured by font size (no font renderer).
using System;
using System.Collections.Generic;

namespace UnityEngine {
// How a style looks in one state (normal, hover, ...).
public class GUIStyleState {
	public Texture2D background;
	public Color textColor = Color.black;
	internal GUIStyleState Copy() { return (GUIStyleState)MemberwiseClone(); }
}

public class GUIStyle {
	public const int DefaultFontSize = 13;
	public string name = "";
	public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
	public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
	public RectOffset padding = new RectOffset();
	public Font font;
	public int fontSize;
	public FontStyle fontStyle;
	public TextAnchor alignment;
	public TextClipping clipping;
	public bool wordWrap;
	public float fixedWidth, fixedHeight;

	public GUIStyle() {}
	public GUIStyle(GUIStyle other) {
		name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle;
		alignment = other.alignment; clipping = other.clipping; wordWrap = other.wordWrap;
		fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
		padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
		normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
		onNormal = other.onNormal.Copy(); onHover = other.onHover.Copy(); onActive = other.onActive.Copy(); onFocused = other.onFocused.Copy();
	}

	/// <summary>
	/// A fontSize of 0 falls back to 13 here, where Unity uses the font's own default size.
	/// </summary>
	float Size { get { return fontSize > 0 ? fontSize : DefaultFontSize; } }
	/// <summary>
	/// Each character counts as half the font size wide and each line as 1.2 times it, whatever the
	/// font or fontStyle, where Unity measures the font's real glyphs; at size 13 that is 6.5 by
	/// 15.6 pixels, so CalcSize, CalcHeight, wrapping and cursor positions only approximate
	/// Unity's.
	/// </summary>
	float CharWidth { get { return Size * 0.5f; } }
	float LineHeight { get { return Size * 1.2f; } }

	// Splits text into the lines drawn in a content area `width` wide (wrapping only when wordWrap).
	internal List<string> Lines(string text, float width) {
		var lines = new List<string>();
		int max = wordWrap && width > 0 ? Math.Max(1, (int)(width / CharWidth)) : int.MaxValue;
		foreach (string para in (text ?? "").Split('\n')) {
			string line = para;
			while (line.Length > max) {
				int cut = line.LastIndexOf(' ', max);
				if (cut <= 0) cut = max;
				lines.Add(line.Substring(0, cut));
				line = line.Substring(cut).TrimStart(' ');
			}
			lines.Add(line);
		}
		return lines;
	}

	public Vector2 CalcSize(GUIContent content) {
		float w = 0;
		var lines = Lines(content.text, 0);
		foreach (string l in lines) w = Math.Max(w, l.Length * CharWidth);
		float h = lines.Count * LineHeight;
		if (content.image != null) { w += content.image.width; h = Math.Max(h, content.image.height); }
		return new Vector2(fixedWidth > 0 ? fixedWidth : w + padding.horizontal, fixedHeight > 0 ? fixedHeight : h + padding.vertical);
	}

	public float CalcHeight(GUIContent content, float width) {
		if (fixedHeight > 0) return fixedHeight;
		return Lines(content.text, width - padding.horizontal).Count * LineHeight + padding.vertical;
	}

	// Pixel position of the text cursor before character `cursorStringIndex` of content drawn in `position`.
	public Vector2 GetCursorPixelPosition(Rect position, GUIContent content, int cursorStringIndex) {
		float inner = position.width - padding.horizontal;
		var lines = Lines(content.text, inner);
		string text = content.text ?? "";
		int line = 0, col = 0, start = 0;
		for (; line < lines.Count; line++) {
			// Find where this line starts in the text (wrapping drops the spaces it breaks at).
			start = text.IndexOf(lines[line], start, StringComparison.Ordinal);
			if (start < 0) start = 0;
			if (cursorStringIndex <= start + lines[line].Length || line == lines.Count - 1) { col = Math.Max(0, Math.Min(cursorStringIndex - start, lines[line].Length)); break; }
			start += lines[line].Length;
		}
		float ax = (int)alignment % 3 * 0.5f, ay = (int)alignment / 3 * 0.5f;
		float x = position.x + padding.left + ax * (inner - lines[line].Length * CharWidth) + col * CharWidth;
		float y = position.y + padding.top + ay * (position.height - padding.vertical - lines.Count * LineHeight) + line * LineHeight;
		return new Vector2(x, y);
	}
}

public sealed class GUISkin : ScriptableObject {
	public Font font;
	readonly Dictionary<string, GUIStyle> styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);

	// Unity's built-in named styles, with its default paddings and scrollbar sizes.
	public GUISkin() {
		Add("Label", 2, 2, 1, 2); Add("Button", 6, 6, 3, 3).alignment = TextAnchor.MiddleCenter;
		Add("TextField", 3, 3, 3, 3); Add("TextArea", 3, 3, 3, 3).wordWrap = true; Add("Toggle", 15, 0, 3, 0);
		Add("Window", 6, 6, 18, 6).alignment = TextAnchor.UpperCenter;
		Add("HorizontalScrollbar", 0, 0, 0, 0).fixedHeight = 15; Add("HorizontalScrollbarThumb", 0, 0, 0, 0).fixedHeight = 15;
		Add("VerticalScrollbar", 0, 0, 0, 0).fixedWidth = 15; Add("VerticalScrollbarThumb", 0, 0, 0, 0).fixedWidth = 15;
		styles["Label"].wordWrap = true;
	}

	GUIStyle Add(string name, int l, int r, int t, int b) {
		return styles[name] = new GUIStyle { name = name, padding = new RectOffset(l, r, t, b) };
	}

	public GUIStyle GetStyle(string styleName) {
		GUIStyle s;
		if (styles.TryGetValue(styleName, out s)) return s;
		Debug.Log("Unable to find style '" + styleName + "' in skin '" + name + "'");
		return new GUIStyle();
	}
}
}
