// Stand-in for the Unity engine (namespace UnityEngine): audio clips, audio sources and movies, timed by the clock (no sound or video device).
using System;
using System.Collections.Generic;

namespace UnityEngine {

// A clip's length comes from its file (Ogg Vorbis or WAV), read once its WWW has finished.
public sealed class AudioClip : Object {
	readonly WWW source;
	float len = -1f;
	internal AudioClip(WWW source) { this.source = source; }
	AudioClip(float length) { len = length; }
	public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
		return new AudioClip((float)lengthSamples / frequency) { name = name };
	}
	public bool isReadyToPlay { get { return source == null || source.isDone; } }
	public float length {
		get {
			if (len < 0f && isReadyToPlay) len = (float)MediaFile.Read(source.bytes).audio;
			return Math.Max(len, 0f);
		}
	}
}

// Where a clip or movie is: playing from a start on the real-time clock, paused at a position, or stopped.
sealed class PlayHead {
	double start, pausedAt;
	bool playing, paused;
	static double Now { get { return Time.realtimeSinceStartup; } }
	public void Play() { start = Now - (paused ? pausedAt : 0); playing = true; paused = false; }
	public void Pause() { if (playing) { pausedAt = Now - start; playing = false; paused = true; } }
	public void Stop() { playing = paused = false; }
	// Ends by itself at the end of a clip that does not loop.
	public bool IsPlaying(double length, bool loop) {
		if (playing && !loop && Now - start >= length) Stop();
		return playing;
	}
	public double Position(double length, bool loop) {
		if (!IsPlaying(length, loop)) return paused ? pausedAt : 0;
		double t = Now - start;
		return loop && length > 0 ? t % length : t;
	}
}

public sealed class AudioSource : Behaviour {
	AudioClip c;
	readonly PlayHead head = new PlayHead();
	public bool loop;
	public float volume = 1f;
	// Setting a clip stops the one playing, as in Unity.
	public AudioClip clip { get { return c; } set { head.Stop(); c = value; } }
	/// <summary>
	/// Plays even when the source or its object is disabled, unlike Unity, which refuses to play a
	/// disabled AudioSource and logs a warning.
	/// </summary>
	public void Play() { if (c != null) { if (isPlaying) head.Stop(); head.Play(); } }
	public void Pause() { head.Pause(); }
	public void Stop() { head.Stop(); }
	public bool isPlaying { get { return c != null && head.IsPlaying(c.length, loop); } }
	public float time { get { return c == null ? 0f : (float)head.Position(c.length, loop); } }
}

// A movie from WWW.movie: size and duration from its Ogg Theora/Vorbis streams.
public sealed class MovieTexture : Texture {
	readonly WWW source;
	readonly PlayHead head = new PlayHead();
	MediaFile info;
	internal MovieTexture(WWW source) { this.source = source; audioClip = new AudioClip(source); }
	public readonly AudioClip audioClip;
	public bool isReadyToPlay { get { return source.isDone; } }
	MediaFile Info { get { return info ?? (info = isReadyToPlay ? MediaFile.Read(source.bytes) : new MediaFile()); } }
	public override int width { get { return Info.width; } }
	public override int height { get { return Info.height; } }
	public void Play() { head.Play(); }
	public void Pause() { head.Pause(); }
	public void Stop() { head.Stop(); }
	public bool isPlaying { get { return head.IsPlaying(Math.Max(Info.video, Info.audio), false); } }
}

// What the headers of an Ogg (Vorbis, Theora) or WAV file say: durations in seconds and picture size.
sealed class MediaFile {
	public double audio, video;
	public int width, height;

	public static MediaFile Read(byte[] b) {
		var m = new MediaFile();
		if (b == null || b.Length < 12) return m;
		if (Str(b, 0, 4) == "OggS") m.ReadOgg(b);
		else if (Str(b, 0, 4) == "RIFF" && Str(b, 8, 4) == "WAVE") m.ReadWav(b);
		return m;
	}

	static string Str(byte[] b, int at, int n) { return at + n <= b.Length ? System.Text.Encoding.ASCII.GetString(b, at, n) : ""; }
	static uint U32(byte[] b, int at) { return BitConverter.ToUInt32(b, at); }
	static uint U32BE(byte[] b, int at) { return (uint)(b[at] << 24 | b[at + 1] << 16 | b[at + 2] << 8 | b[at + 3]); }

	// WAV: the data chunk's size over the fmt chunk's bytes per second.
	void ReadWav(byte[] b) {
		uint byteRate = 0;
		for (int at = 12; at + 8 <= b.Length; ) {
			string id = Str(b, at, 4);
			uint size = U32(b, at + 4);
			if (id == "fmt " && at + 16 <= b.Length) byteRate = U32(b, at + 16);
			if (id == "data" && byteRate > 0) { audio = (double)Math.Min(size, (uint)(b.Length - at - 8)) / byteRate; return; }
			at += 8 + (int)size + (int)(size & 1);
		}
	}

	// Ogg: each stream's header page says its kind and rate; its last page's granule position says where it ends.
	void ReadOgg(byte[] b) {
		var rate = new Dictionary<uint, double>();    // Vorbis: samples per second; Theora: frames per second
		var shift = new Dictionary<uint, int>();      // Theora: keyframe shift of the granule position
		var last = new Dictionary<uint, long>();
		for (int at = 0; at + 27 <= b.Length && Str(b, at, 4) == "OggS"; ) {
			int segs = b[at + 26], body = at + 27 + segs, size = 0;
			if (body > b.Length) break;
			for (int i = 0; i < segs; i++) size += b[at + 27 + i];
			long granule = BitConverter.ToInt64(b, at + 6);
			uint serial = U32(b, at + 14);
			if ((b[at + 5] & 2) != 0) {
				if (body + 16 <= b.Length && b[body] == 1 && Str(b, body + 1, 6) == "vorbis") rate[serial] = U32(b, body + 12);
				else if (body + 42 <= b.Length && b[body] == 0x80 && Str(b, body + 1, 6) == "theora") {
					width = (b[body + 14] << 16) | (b[body + 15] << 8) | b[body + 16];
					height = (b[body + 17] << 16) | (b[body + 18] << 8) | b[body + 19];
					rate[serial] = (double)U32BE(b, body + 22) / U32BE(b, body + 26);
					shift[serial] = ((b[body + 40] & 3) << 3) | (b[body + 41] >> 5);
				}
			}
			if (granule != -1) last[serial] = granule;
			at = body + size;
		}
		foreach (var kv in last) {
			if (!rate.ContainsKey(kv.Key) || rate[kv.Key] <= 0) continue;
			if (shift.ContainsKey(kv.Key)) {
				int s = shift[kv.Key];
				video = Math.Max(video, ((kv.Value >> s) + (kv.Value & ((1L << s) - 1))) / rate[kv.Key]);
			} else audio = Math.Max(audio, kv.Value / rate[kv.Key]);
		}
	}
}
}
