// Stand-in for the Unity engine (namespace UnityEngine): coroutines and what they wait for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

public class YieldInstruction {}

public sealed class WaitForSeconds : YieldInstruction {
	internal readonly float seconds;
	public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

// A running coroutine: a stack of enumerators (nested IEnumerators run inside) and what the top one waits for.
public sealed class Coroutine : YieldInstruction {
	internal string methodName;
	internal bool done;
	readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
	object waitingFor;
	float waitUntil;
	int yieldFrame;

	internal Coroutine(IEnumerator routine) { stack.Push(routine); }

	// Runs until the next yield that waits (or the end).
	internal void Step() {
		while (!done) {
			IEnumerator top = stack.Peek();
			bool more;
			try { more = top.MoveNext(); }
			catch (Exception e) { Engine.LogException(e); more = false; stack.Clear(); }
			if (!more) {
				if (stack.Count > 0) stack.Pop();
				if (stack.Count == 0) done = true;
				continue;
			}
			object y = top.Current;
			if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
			waitingFor = y;
			yieldFrame = Time.frameCount;
			if (y is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)y).seconds;
			return;
		}
	}

	// Called once a frame: resumes when what it waits for is over (never in the frame it yielded).
	internal void Tick() {
		if (done || Time.frameCount <= yieldFrame) return;
		object w = waitingFor;
		if (w is WaitForSeconds) { if (Time.time < waitUntil) return; }
		else if (w is Coroutine) { if (!((Coroutine)w).done) return; }
		else if (w != null) {
			var p = w.GetType().GetProperty("isDone");
			var f = w.GetType().GetField("isDone");
			object isDone = p != null ? p.GetValue(w) : f != null ? f.GetValue(w) : null;
			if (isDone is bool && !(bool)isDone) return;
		}
		Step();
	}
}

// A scene load started by Application.LoadLevelAsync (done once the level is loaded), or an already finished operation.
public class AsyncOperation : YieldInstruction {
	public bool isDone { get; internal set; }
}
}
