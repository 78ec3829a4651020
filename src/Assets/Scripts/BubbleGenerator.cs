/*
 * Counts frames to pulse the bubble emitter: on for the first timeExhaling frames of each
 * timeUntilNextBreath period, then off. With a parent DolphinAnimating, the count resets at the
 * cap and Breathe is called.
 */
using UnityEngine;

public class BubbleGenerator : MonoBehaviour {
	ParticleEmitter bubbleEmitter;
	int timeUnderWater;
	DolphinAnimating dolphinAnimatingScript;
	bool allowBreathing=true;
	int maxTimeUnderWater=3600;
	int timeExhaling=50;
	int timeUntilNextBreath=360;
	
	void Start() {
		bubbleEmitter = transform.GetComponent<ParticleEmitter>();
		dolphinAnimatingScript=transform.parent.GetComponent<DolphinAnimating>();
		if(dolphinAnimatingScript!=null){
			allowBreathing=true;
		}else{
			allowBreathing=false;
		}
		// A random starting count staggers breaths across instances.
		timeUnderWater=Random.Range(0,maxTimeUnderWater);
	}

	void Update() {
		timeUnderWater++;
		if(allowBreathing){
			if(timeUnderWater==maxTimeUnderWater){
					timeUnderWater=0;
					dolphinAnimatingScript.Breathe();			
			}
		}
		if(timeUnderWater%timeUntilNextBreath < timeExhaling){
			bubbleEmitter.emit = true;
		}else if(timeUnderWater%timeUntilNextBreath == timeExhaling){
			// Rerolled on the frame exhaling ends: period 240–359, exhale 50–89 frames.
			timeUntilNextBreath=300+Random.Range(-60,60);
			timeExhaling=50+Random.Range(0,40);
		}else{
			bubbleEmitter.emit = false;
		}
	}
}
