/*
 * Wraps one media item and answers playback calls according to mediaType, which is compared
 * against the VIDEO, AUDIO and PICTURE codes. Video drives both the movie texture and the embedded
 * player's audio source, audio uses only that audio source, and pictures ignore play, pause and
 * stop. A picture always reports itself as playing and ready and lasts 60 seconds; any other
 * mediaType reports not playing, not ready and a duration of -1.
 */
using UnityEngine;

public class GenericMediaFile {

	public byte VIDEO = 1;
	public byte AUDIO = 2;
	public byte PICTURE = 3;
	
	public AudioClip audioClip;
	public MovieTexture movieClip;

	public byte mediaType;
	public EmbeddedPlayer embeddedPlayerScript;

	public void Play() {
		if (mediaType == VIDEO) {
			movieClip.Play();
			embeddedPlayerScript.audio.Play();
		}
		if (mediaType == AUDIO) embeddedPlayerScript.audio.Play();
		if (mediaType == PICTURE) {}
	}
	
	public void Pause() {
		if (mediaType == VIDEO) {
			movieClip.Pause();
			embeddedPlayerScript.audio.Pause();
		}
		if (mediaType == AUDIO) embeddedPlayerScript.audio.Pause();
		if (mediaType == PICTURE) {}
	}
	
	public void Stop() {
		if (mediaType == VIDEO) {
			movieClip.Stop();
			embeddedPlayerScript.audio.Stop();
		}
		if (mediaType == AUDIO) embeddedPlayerScript.audio.Stop();
		if (mediaType == PICTURE) {}
	}
	
	public bool isPlaying() {
		if (mediaType == VIDEO) return movieClip.isPlaying;
		if (mediaType == AUDIO) return embeddedPlayerScript.audio.isPlaying;
		if (mediaType == PICTURE) return true;
		return false;
	}
	
	public bool isReadyToPlay() {
		if (mediaType == VIDEO) return movieClip.isReadyToPlay;
		if (mediaType == AUDIO) return audioClip.isReadyToPlay;
		if (mediaType == PICTURE) return true;
		return false;
	}
	
	public float duration() {
		// Video length is read from the movie's own audio track.
		if (mediaType == VIDEO) return movieClip.audioClip.length;
		if (mediaType == AUDIO) return audioClip.length;
		if (mediaType == PICTURE) return 60.0f;
		return -1.0f;
	}

}
