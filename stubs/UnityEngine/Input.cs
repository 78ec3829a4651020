// Stand-in for the Unity engine (namespace UnityEngine): Input (keys, axes, mouse, typed text; set by the host), KeyCode, Touch.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public static class Input {
	static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
	static readonly bool[] mouseHeld = new bool[3];
	internal static readonly List<KeyCode> keysDownThisFrame = new List<KeyCode>(), keysUpThisFrame = new List<KeyCode>();
	internal static readonly bool[] mouseDownThisFrame = new bool[3], mouseUpThisFrame = new bool[3];
	static string typed = "";

	// --- set by the host between frames ---
	public static void PressKey(KeyCode key) { if (held.Add(key)) keysDownThisFrame.Add(key); }
	public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) keysUpThisFrame.Add(key); }
	// In pixels, origin bottom-left, as Unity.
	public static void SetMousePosition(Vector3 screenPosBottomLeft) { mousePosition = screenPosBottomLeft; }
	public static void SetMouseButton(int button, bool down) {
		if (mouseHeld[button] == down) return;
		mouseHeld[button] = down;
		if (down) mouseDownThisFrame[button] = true; else mouseUpThisFrame[button] = true;
	}
	public static void AddInputString(string text) { typed += text; }
	// Clears what lasts one frame (called by Engine.Frame at its end).
	public static void EndFrame() {
		keysDownThisFrame.Clear();
		keysUpThisFrame.Clear();
		Array.Clear(mouseDownThisFrame, 0, 3);
		Array.Clear(mouseUpThisFrame, 0, 3);
		typed = "";
	}
	internal static void Reset() { EndFrame(); held.Clear(); Array.Clear(mouseHeld, 0, 3); mousePosition = Vector3.zero; }

	// --- what the scripts read ---
	public static Vector3 mousePosition { get; private set; }
	public static string inputString { get { return typed; } }
	public static bool anyKey { get { return held.Count > 0 || mouseHeld[0] || mouseHeld[1] || mouseHeld[2]; } }
	public static int touchCount { get { return 0; } }   // no touch screen
	public static Touch[] touches { get { return new Touch[0]; } }

	public static bool GetKey(KeyCode key) { return held.Contains(key); }
	public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
	public static bool GetKeyDown(KeyCode key) { return keysDownThisFrame.Contains(key); }
	public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
	/// <summary>
	/// A button index other than 0, 1 or 2 fails here with an index error from the array, where
	/// Unity throws an ArgumentException.
	/// </summary>
	public static bool GetMouseButton(int button) { return mouseHeld[button]; }
	public static bool GetMouseButtonUp(int button) { return mouseUpThisFrame[button]; }

	// Unity's default axes, unsmoothed: -1, 0 or 1.
	public static float GetAxis(string axisName) {
		switch (axisName) {
			case "Horizontal": return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
			case "Vertical": return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
			case "Fire1": return GetKey(KeyCode.LeftControl) || mouseHeld[0] ? 1f : 0f;
			case "Fire2": return GetKey(KeyCode.LeftAlt) || mouseHeld[1] ? 1f : 0f;
		}
		// Unity's default input settings also define axes such as Fire3, Jump, Mouse X, Mouse Y,
		// Mouse ScrollWheel, Submit and Cancel, which throw here like an undefined axis does in
		// Unity.
		throw new ArgumentException("Input Axis " + axisName + " is not setup.");
	}
	static float Axis(KeyCode a, KeyCode b) { return GetKey(a) || GetKey(b) ? 1f : 0f; }

	static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode> {
		{ "backspace", KeyCode.Backspace }, { "tab", KeyCode.Tab }, { "return", KeyCode.Return }, { "enter", KeyCode.KeypadEnter },
		{ "escape", KeyCode.Escape }, { "space", KeyCode.Space }, { "delete", KeyCode.Delete },
		{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
		{ "insert", KeyCode.Insert }, { "home", KeyCode.Home }, { "end", KeyCode.End }, { "page up", KeyCode.PageUp }, { "page down", KeyCode.PageDown },
		{ "left shift", KeyCode.LeftShift }, { "right shift", KeyCode.RightShift }, { "left ctrl", KeyCode.LeftControl },
		{ "right ctrl", KeyCode.RightControl }, { "left alt", KeyCode.LeftAlt }, { "right alt", KeyCode.RightAlt },
		{ "left cmd", KeyCode.LeftCommand }, { "right cmd", KeyCode.RightCommand },
		{ "mouse 0", KeyCode.Mouse0 }, { "mouse 1", KeyCode.Mouse1 }, { "mouse 2", KeyCode.Mouse2 },
		{ "joystick 1 button 0", KeyCode.Joystick1Button0 },
	};
	// Unity's key names: "a", "1", "[", "space", "escape", "return", "f1", "left", "left shift", ...
	public static KeyCode KeyFromName(string name) {
		// Names Unity accepts that are not covered below, such as "caps lock" or keypad names like
		// "[1]", throw here.
		if (names.TryGetValue(name, out KeyCode key)) return key;
		if (name.Length == 1 && name[0] > ' ' && name[0] < 127 && !char.IsUpper(name[0])) return (KeyCode)name[0];
		if (name.Length > 1 && name[0] == 'f' && int.TryParse(name.Substring(1), out int f) && f >= 1 && f <= 15) return KeyCode.F1 + (f - 1);
		throw new ArgumentException("Input Key named: " + name + " is unknown");
	}
}

// Unity's key codes (printable keys are their ASCII code).
public enum KeyCode {
	None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	Delete = 127, KeypadEnter = 271,
	UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
	F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
	RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, RightCommand, LeftCommand,
	Mouse0 = 323, Mouse1, Mouse2,
	Joystick1Button0 = 350,
}

public struct Touch {
	public Vector2 position, deltaPosition;
	public TouchPhase phase;
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
