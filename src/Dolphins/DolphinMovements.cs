/*
 * Drives a 13-bone dolphin skeleton one frame at a time by stepping bone transforms toward
 * Euler-angle targets. The caller picks a movement each frame: ScrewBody rolls the whole model
 * about its forward axis, while ShakeTail and Swim run four-state cycles. In those cycles, targets
 * are offsets from the body's default pose, scaled by amplitude and chosen by the public
 * leanState. At each state start a cycle records the pose with GetRotationStamp and uses
 * ComputeSpeeds to set per-axis speeds, so the state fits its share of timeForOneCicle; TrsfRotate
 * and TrsfTranslate then advance the bones until every driven bone reports arrival. ToValidAngle
 * and ShortWay keep all angle work in [0,360) and take the shorter way round. Passing zero
 * amplitude and zero cycle time resets a movement, and each cycle sets the other's first-time
 * flag, so switching between them restarts the one resumed.
 */
using System;
using UnityEngine;

namespace Dolphins{
	/// <summary>
	/// A plain class rather than a MonoBehaviour, so some other code must call one movement method
	/// per frame for the per-second speeds to hold. Several helpers return a shared field array
	/// instead of a new one, so the next call to the same helper overwrites what an earlier caller
	/// holds.
	/// </summary>
	public class DolphinMovements{
		
		/// <summary>
		/// Indices into the bone array and into every per-bone array below. They must match the
		/// order of DolphinBody.bones, and the 13 used for array sizes and loops is the count of
		/// these slots.
		/// </summary>
		public const int dolphinTransform=0;
		public const int dolphin=1;
		public const int root=2;
		public const int head=3;
		public const int jaw=4;
		public const int tail01=5;
		public const int tail02=6;
		public const int Lfin=7;
		public const int Rfin=8;
		public const int tail03=9;
		public const int tail04=10;
		public const int tail05=11;
		public const int tail06=12;
		
		/// <summary>
		/// Values for the public leanState field. Swim has a target table for all five, but
		/// ShakeTail only has one for LEAN_FORWARD, so under any other lean it keeps cycling
		/// through the targets it last computed.
		/// </summary>
		private const int LEAN_FORWARD=0;
		private const int LEAN_RIGHT=1;
		private const int LEAN_LEFT=2;
		private const int LEAN_UP=3;
		private const int LEAN_DOWN=4;
		
		/// <summary>
		/// Both cycles have four states, and their state indices wrap modulo these counts.
		/// </summary>
		private const int shakeTailStatesNumber=4;
		private const int swimStatesNumber=4;
		
		/// <summary>
		/// Rest pose taken from the body in the constructor. Every cycle target is an offset added
		/// to defaultRotationStamp, and Swim eases the root back to defaultPositionStamp[root].
		/// </summary>
		private Vector3[] defaultPositionStamp=new Vector3[13];
		
		private Vector3[] defaultRotationStamp=new Vector3[13];
		
		private DolphinBody thisDolphinBody;
		
		/// <summary>
		/// Replaced in the constructor by the body's bones array, so every rotation and translation
		/// here acts on the body's own transforms.
		/// </summary>
		private Transform[] dolphinBones=new Transform[13];
		
		/// <summary>
		/// Set from Time.deltaTime at the start of ScrewBody, ShakeTail and Swim, and read by
		/// TrsfRotate. TrsfRotate called on its own therefore uses the value from the last movement
		/// call.
		/// </summary>
		private float frameDeltaTime;
		
		/// <summary>
		/// Set by the caller. ShakeTail and Swim both write lastLeanState at their end and compare
		/// the two when a state changes, giving the first state after a lean change a longer blend
		/// time.
		/// </summary>
		public int leanState=0;
		public int lastLeanState;
		
		/// <summary>
		/// ScrewBody progress: degrees still to turn, degrees per second, this frame's step, and
		/// the sign of the requested angle, which alone sets the roll direction.
		/// </summary>
		private float remainingDegrees;
		private float screwBodyRotationSpeed;
		private float currentDegrees;
		private float screwAngleSign;
		
		/// <summary>
		/// Current state of each cycle, in 0..3 after each advance.
		/// </summary>
		private int shakeTailStateIndex;
		private int swimStateIndex;
		
		/// <summary>
		/// Scratch values reused on every call so no Vector3 or array is allocated per frame.
		/// </summary>
		Vector3 trstLocalEulerAngles=new Vector3(0.0f,0.0f,0.0f);
		
		Vector3 anglesShortWay=new Vector3(0.0f,0.0f,0.0f);
		
		bool stillRotating=true;
		
		Vector3 rotatingSpeeds=new Vector3(0.0f,0.0f,0.0f);
		
		/// <summary>
		/// Buffers returned by GetRotationStamp and GetPositionStamp. Callers keep references to
		/// these same arrays, so swimRotationStamp and shakeTailRotationStamp become one array once
		/// both are assigned.
		/// </summary>
		Vector3[] getRotationStamp=new Vector3[13];
		Vector3 getRotationStampTemp=new Vector3(0.0f,0.0f,0.0f);
		
		Vector3[] getPositionStamp=new Vector3[13];
		
		Vector3 tempValidAngle=new Vector3(0.0f,0.0f,0.0f);
		
		bool[] boolVectTrue=new bool[13];
		
		bool[] boolVectFalse=new bool[13];
		
		/// <summary>
		/// Backing array for InitBool. Once assigned, shakeTailFlags and swimFlags both point to
		/// it.
		/// </summary>
		bool[] boolVect=new bool[13];
		
		/// <summary>
		/// Output buffers of ShortWay. Vector3 is a struct, so its callers receive a copy.
		/// </summary>
		Vector3 directionSign=new Vector3(1.0f,1.0f,1.0f);
		
		Vector3 diffFromTo=new Vector3(0.0f,0.0f,0.0f);
		
		/// <summary>
		/// firstTimeScrewBody makes the next non-zero ScrewBody call load a new turn. screwBodyFlag
		/// is true while a full frame step still fits in the remaining degrees.
		/// </summary>
		bool firstTimeScrewBody=true;
		bool screwBodyFlag=true;
		
		bool firstTimeShakeTail=true;
		/// <summary>
		/// ShakeTail data: targets per state and bone, speeds for the current state, the pose
		/// stamps taken at state start, and the root's position target.
		/// </summary>
		Vector3[,] shakeTailTargets=new Vector3[shakeTailStatesNumber,13];
		Vector3[] shakeTailRotationSpeeds=new Vector3[13];
		Vector3[] shakeTailRotationStamp=new Vector3[13];
		Vector3[] shakeTailPositionStamp=new Vector3[13];
		Vector3 shakeTailPositionTarget=new Vector3(0.0f,0.0f,0.0f);
		/// <summary>
		/// Fraction of timeForOneCicle given to each state. The table values 0.35, 0.15, 0.35 and
		/// 0.15 add up to one whole cycle.
		/// </summary>
		float[] shakeTailStatesTime=new float[shakeTailStatesNumber];
		bool[] shakeTailFlags=new bool[13];
		
		/// <summary>
		/// Same layout for Swim. There is no position target, because Swim always brings the root
		/// back to rest.
		/// </summary>
		bool firstTimeSwim=true;
		Vector3[,] swimTargets=new Vector3[swimStatesNumber,13];
		Vector3[] swimRotationSpeeds=new Vector3[13];
		Vector3[] swimRotationStamp=new Vector3[13];
		float[] swimStatesTime=new float[swimStatesNumber];
		bool[] swimFlags=new bool[13];
		
		
	/// <summary>
	/// Takes the bones and rest stamps from the body. Each must hold at least 13 entries, in the
	/// index order of the constants above.
	/// </summary>
	public DolphinMovements(DolphinBody passedDolphinBody){
		thisDolphinBody=passedDolphinBody;
		
		dolphinBones=thisDolphinBody.bones;
		
		defaultPositionStamp=thisDolphinBody.GetDefaultPositionStamp();
		defaultRotationStamp=thisDolphinBody.GetDefaultRotationStamp();
		
		// Fills the two fixed flag arrays once.
		for(int i=0;i<13;i++){
			boolVectTrue[i]=true;
			boolVectFalse[i]=false;
		}
		
	}
	//=========================
	public void ScrewBody(float screwAngle, float timeForOneCicle, int playMode){
		
		// Rolls dolphinTransform about its own forward axis, pivoting on the root bone, and
		// spreads screwAngle degrees over timeForOneCicle seconds. A turn is loaded once and then
		// stepped each frame.
		frameDeltaTime=Time.deltaTime;
		
		// Splits the angle into sign and magnitude, so the speed and remaining degrees stay
		// positive and the sign is applied only in the rotation itself. Mathf.Sign gives 1 for
		// zero.
		screwAngleSign=Mathf.Sign(screwAngle);
		
		screwAngle*=screwAngleSign;
		
		// Both zero means return to rest. Each such call recomputes the z difference from the
		// default local angle, turns toward it at a fixed 80 degrees per second in that
		// difference's direction, and re-arms the start flag so the next real request loads a
		// fresh turn.
		if(screwAngle==0.0f && timeForOneCicle==0.0f){
			remainingDegrees=ShortWay(dolphinBones[dolphinTransform].localEulerAngles, defaultRotationStamp[dolphinTransform]).z;
			
			screwBodyRotationSpeed=80.0f*Mathf.Sign(remainingDegrees);

			firstTimeScrewBody=true;
		}
		else if(firstTimeScrewBody){
			
			// Example: screwAngle -360 with timeForOneCicle 2 gives remainingDegrees 360 and a
			// speed of 180 degrees per second. At 0.02 s per frame each step is 3.6 degrees,
			// applied as -3.6, so about 100 frames finish the turn.
			remainingDegrees=screwAngle;
			
			screwBodyRotationSpeed=screwAngle/timeForOneCicle;
			
			firstTimeScrewBody=false;
		}
		
		currentDegrees=frameDeltaTime*screwBodyRotationSpeed;
		
		// Steps only while a whole step still fits. A last remainder smaller than one step is left
		// unturned rather than clamped.
		screwBodyFlag=Mathf.Abs(remainingDegrees)>Mathf.Abs(currentDegrees);
		
		if(screwBodyFlag){
			
			// The axis is dolphinTransform's forward direction in world space and the pivot is the
			// root bone's world position, so the roll follows the model's current heading.
			dolphinBones[dolphinTransform].RotateAround(dolphinBones[root].position,dolphinBones[dolphinTransform].TransformDirection(Vector3.forward),(screwAngleSign*currentDegrees));
			
			remainingDegrees-=currentDegrees;
		}
		else if (playMode==1){
			
			// With playMode 1, a finished turn re-arms the start flag, so the next call loads
			// another full turn and the roll repeats. Any other playMode leaves the model still
			// after one turn.
			firstTimeScrewBody=true;
		}
		
	}
	//=========================
	public void ShakeTail(float amplitude, float timeForOneCicle){
		
		// Each active call steps the driven bones toward the current state's targets. Once all of
		// them have arrived, it stamps the pose, advances the state and computes new speeds.
		frameDeltaTime=Time.deltaTime;
		
		// Both zero resets the cycle and moves no bone, so the next active call takes the
		// first-time branch and starts again at state 0.
		if(amplitude==0.0f && timeForOneCicle==0.0f){
			
			firstTimeShakeTail=true;
			
			shakeTailStateIndex=0;
		}
		else{
			
			// Reset in place, because InitBool returns its shared array. Bones not stepped below,
			// such as Lfin, tail01 and Rfin, keep true and never hold up a state change.
			shakeTailFlags=InitBool(13,true);
		
			if(!firstTimeShakeTail){
				
				// Each TrsfRotate returns true once that bone is within one step of its target on
				// every axis.
				shakeTailFlags[root]=TrsfRotate(dolphinBones[root],shakeTailTargets[shakeTailStateIndex,root],shakeTailRotationSpeeds[root]);
				shakeTailFlags[head]=TrsfRotate(dolphinBones[head],shakeTailTargets[shakeTailStateIndex,head],shakeTailRotationSpeeds[head]);
				shakeTailFlags[jaw]=TrsfRotate(dolphinBones[jaw],shakeTailTargets[shakeTailStateIndex,jaw],shakeTailRotationSpeeds[jaw]);
				shakeTailFlags[tail02]=TrsfRotate(dolphinBones[tail02],shakeTailTargets[shakeTailStateIndex,tail02],shakeTailRotationSpeeds[tail02]);
				shakeTailFlags[tail03]=TrsfRotate(dolphinBones[tail03],shakeTailTargets[shakeTailStateIndex,tail03],shakeTailRotationSpeeds[tail03]);
				shakeTailFlags[tail04]=TrsfRotate(dolphinBones[tail04],shakeTailTargets[shakeTailStateIndex,tail04],shakeTailRotationSpeeds[tail04]);
				shakeTailFlags[tail05]=TrsfRotate(dolphinBones[tail05],shakeTailTargets[shakeTailStateIndex,tail05],shakeTailRotationSpeeds[tail05]);
				shakeTailFlags[tail06]=TrsfRotate(dolphinBones[tail06],shakeTailTargets[shakeTailStateIndex,tail06],shakeTailRotationSpeeds[tail06]);
				
				// Moves the root toward this cycle's position target at fixed per-axis speeds. Its
				// arrival result is not stored, so the vertical bob never delays a state change.
				TrsfTranslate(dolphinBones[root],shakeTailPositionTarget,new Vector3(0.3f,0.2f,0.3f));
			}
			else{
				
				// First active call: forces Swim to restart later and sets the index to -1 so the
				// increment below lands on state 0. It also records positions as the base for the
				// root's vertical offsets.
				firstTimeSwim=true;
				
				shakeTailStateIndex=-1;
				
				shakeTailPositionStamp=GetPositionStamp();
			}
			
			// Advances only when every flag is true, meaning all stepped bones have arrived, or on
			// the first call.
			if(SumBool(shakeTailFlags) || firstTimeShakeTail){
			
				// The stamp taken at state start is the origin the new speeds are measured from.
				shakeTailRotationStamp=GetRotationStamp();
				
				shakeTailStateIndex=(shakeTailStateIndex+1)%shakeTailStatesNumber;
				
				// Each target is the default angle plus fixed offsets times amplitude, wrapped
				// into [0,360). Head and jaw get a random z part, so successive cycles differ.
				if(leanState==LEAN_FORWARD){
				
					if(shakeTailStateIndex==0){
						shakeTailTargets[0,root]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[root]);
						shakeTailTargets[0,head]=ToValidAngle(new Vector3(0.0f, 0.0f,UnityEngine. Random.Range(-0.0f,0.0f))*amplitude+defaultRotationStamp[head]);
						shakeTailTargets[0,jaw]=ToValidAngle(new Vector3(0.0f, 0.0f,UnityEngine. Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						shakeTailTargets[0,tail02]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[tail02]);
						shakeTailTargets[0,Lfin]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						shakeTailTargets[0,tail03]=ToValidAngle(new Vector3(0.0f, 0.0f, -10.0f)*amplitude+defaultRotationStamp[tail03]);
						shakeTailTargets[0,tail04]=ToValidAngle(new Vector3(0.0f, 0.0f, -9.0f)*amplitude+defaultRotationStamp[tail04]);
						shakeTailTargets[0,tail05]=ToValidAngle(new Vector3(0.0f, 0.0f, -10.0f)*amplitude+defaultRotationStamp[tail05]);
						shakeTailTargets[0,tail06]=ToValidAngle(new Vector3(0.0f, 0.0f, 20.0f)*amplitude+defaultRotationStamp[tail06]);
						
						// States 0 and 2 pick a new root target, a random drop of up to 2 units or
						// a rise of up to 2 units from the first-call position. States 1 and 3
						// keep the previous one.
						shakeTailPositionTarget=new Vector3(0.0f,UnityEngine. Random.Range(-2.0f,0.0f),0.0f)+shakeTailPositionStamp[root];
						
						// This state takes 0.35 of the cycle.
						shakeTailStatesTime[0]=0.35f;
					}
					if(shakeTailStateIndex==1){
						shakeTailTargets[1,root]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[root]);
						shakeTailTargets[1,head]=ToValidAngle(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-0.3f,0.3f))*amplitude+defaultRotationStamp[head]);
						shakeTailTargets[1,jaw]=ToValidAngle(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						shakeTailTargets[1,tail02]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[tail02]);
						shakeTailTargets[1,Lfin]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						shakeTailTargets[1,tail03]=ToValidAngle(new Vector3(0.0f, 0.0f, -3.0f)*amplitude+defaultRotationStamp[tail03]);
						shakeTailTargets[1,tail04]=ToValidAngle(new Vector3(0.0f, 0.0f, -9.0f)*amplitude+defaultRotationStamp[tail04]);
						shakeTailTargets[1,tail05]=ToValidAngle(new Vector3(0.0f, 0.0f, 3.0f)*amplitude+defaultRotationStamp[tail05]);
						shakeTailTargets[1,tail06]=ToValidAngle(new Vector3(0.0f, 0.0f, -35.0f)*amplitude+defaultRotationStamp[tail06]);
						
						shakeTailStatesTime[1]=0.15f;
					}
					if(shakeTailStateIndex==2){
						shakeTailTargets[2,root]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[root]);
						shakeTailTargets[2,head]=ToValidAngle(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(0.0f,6.0f))*amplitude+defaultRotationStamp[head]);
						shakeTailTargets[2,jaw]=ToValidAngle(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-15.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						shakeTailTargets[2,tail02]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[tail02]);
						shakeTailTargets[2,Lfin]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						shakeTailTargets[2,tail03]=ToValidAngle(new Vector3(0.0f, 0.0f, 3.0f)*amplitude+defaultRotationStamp[tail03]);
						shakeTailTargets[2,tail04]=ToValidAngle(new Vector3(0.0f, 0.0f, 5.0f)*amplitude+defaultRotationStamp[tail04]);
						shakeTailTargets[2,tail05]=ToValidAngle(new Vector3(0.0f, 0.0f, 5.0f)*amplitude+defaultRotationStamp[tail05]);
						shakeTailTargets[2,tail06]=ToValidAngle(new Vector3(0.0f, 0.0f, 5.0f)*amplitude+defaultRotationStamp[tail06]);
						
						shakeTailPositionTarget=new Vector3(0.0f,UnityEngine.Random.Range(0.0f,2.0f),0.0f)+shakeTailPositionStamp[root];
						
						shakeTailStatesTime[2]=0.35f;
					}
					if(shakeTailStateIndex==3){
						shakeTailTargets[3,root]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[root]);
						shakeTailTargets[3,head]=ToValidAngle(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-0.5f,0.5f))*amplitude+defaultRotationStamp[head]);
						shakeTailTargets[3,jaw]=ToValidAngle(new Vector3(0.0f, 0.0f, UnityEngine.Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						shakeTailTargets[3,tail02]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[tail02]);
						shakeTailTargets[3,Lfin]=ToValidAngle(new Vector3(0.0f, 0.0f, 0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						shakeTailTargets[3,tail03]=ToValidAngle(new Vector3(0.0f, 0.0f, 3.0f)*amplitude+defaultRotationStamp[tail03]);
						shakeTailTargets[3,tail04]=ToValidAngle(new Vector3(0.0f, 0.0f, 3.0f)*amplitude+defaultRotationStamp[tail04]);
						shakeTailTargets[3,tail05]=ToValidAngle(new Vector3(0.0f, 0.0f, 5.0f)*amplitude+defaultRotationStamp[tail05]);
						shakeTailTargets[3,tail06]=ToValidAngle(new Vector3(0.0f, 0.0f, 30.0f)*amplitude+defaultRotationStamp[tail06]);
						
						shakeTailStatesTime[3]=0.15f;
					}
				}//LEAN_FOWARD
				
				// The first state, and a state change made right after leanState changed, get 0.5
				// of the cycle instead. This gives a slower blend from whatever pose the bones are
				// in.
				if(firstTimeShakeTail || leanState!=lastLeanState){
					shakeTailStatesTime[shakeTailStateIndex]=0.5f;
				}
				
				// Speed per bone and axis is the signed short-way difference divided by this
				// state's duration. Example: timeForOneCicle 2 in state 0 gives 0.7 s, so tail06
				// going from default z to default plus 20 (amplitude 1) turns at about 28.6
				// degrees per second. Entries are computed for all 13 bones even though only some
				// are stepped.
				for(int i=0;i<13;i++){
					shakeTailRotationSpeeds[i]=ComputeSpeeds(shakeTailRotationStamp[i],shakeTailTargets[shakeTailStateIndex,i],timeForOneCicle*shakeTailStatesTime[shakeTailStateIndex]);
				}
				
				firstTimeShakeTail=false;
			}//SumBool
		}//amplitude
		// Written on every call, resets included, so the lean check at a state change compares
		// only against the lean of the previous call.
		lastLeanState=leanState;
	}//ShakeTail
	//======================
	public void Swim(float amplitude, float timeForOneCicle){
		
		// Same stepping and state machine as ShakeTail, but it also steps tail01, has target
		// tables for all five leans, and eases the root back to rest instead of bobbing it.
		frameDeltaTime=Time.deltaTime;
		
		// Reset to state 0 with the first-time flag set; no bone moves on this call.
		if(amplitude==0.0f && timeForOneCicle==0.0f){
			
			firstTimeSwim=true;
			
			swimStateIndex=0;
		}
		else{
			
			// Same shared flag array as ShakeTail, reset in place. Unstepped bones stay true.
			swimFlags=InitBool(13,true);
		
			if(!firstTimeSwim){
				
				swimFlags[root]	=TrsfRotate(dolphinBones[root],swimTargets[swimStateIndex,root],swimRotationSpeeds[root]);
				swimFlags[head]	=TrsfRotate(dolphinBones[head],swimTargets[swimStateIndex,head],swimRotationSpeeds[head]);
				swimFlags[jaw]	=TrsfRotate(dolphinBones[jaw],swimTargets[swimStateIndex,jaw],swimRotationSpeeds[jaw]);
				swimFlags[tail01]=TrsfRotate(dolphinBones[tail01],swimTargets[swimStateIndex,tail01],swimRotationSpeeds[tail01]);
				swimFlags[tail02]=TrsfRotate(dolphinBones[tail02],swimTargets[swimStateIndex,tail02],swimRotationSpeeds[tail02]);
				swimFlags[tail03]=TrsfRotate(dolphinBones[tail03],swimTargets[swimStateIndex,tail03],swimRotationSpeeds[tail03]);
				swimFlags[tail04]=TrsfRotate(dolphinBones[tail04],swimTargets[swimStateIndex,tail04],swimRotationSpeeds[tail04]);
				swimFlags[tail05]=TrsfRotate(dolphinBones[tail05],swimTargets[swimStateIndex,tail05],swimRotationSpeeds[tail05]);
				swimFlags[tail06]=TrsfRotate(dolphinBones[tail06],swimTargets[swimStateIndex,tail06],swimRotationSpeeds[tail06]);
				
				// Returns the root to its rest local position at 0.2 units per second per axis.
				// The arrival result is not used.
				TrsfTranslate(dolphinBones[root],defaultPositionStamp[root],new Vector3(0.2f,0.2f,0.2f));
			}
			else{
				
				// Forces ShakeTail to restart the next time it runs. Swim does not lower its own
				// index here, so its first state is one past the stored index: state 1 after a
				// reset.
				firstTimeShakeTail=true;
			}
			
			if(SumBool(swimFlags)|| firstTimeSwim){
				
				swimRotationStamp=GetRotationStamp();
				
				swimStateIndex=(swimStateIndex+1)%swimStatesNumber;
				
				// Forward lean sets each state's time before its targets, because the tail01 and
				// tail02 offsets are scaled by it. For example, 5 times 0.35 gives 1.75 degrees in
				// state 0.
				if(leanState==LEAN_FORWARD){
					
					if(swimStateIndex==0){
						swimStatesTime[0]=0.35f;
						
						swimTargets[0, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[0, head]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[0, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[0, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f*swimStatesTime[0])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[0, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f*swimStatesTime[0])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[0, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[0, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,-10.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[0, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,-9.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[0, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,-10.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[0, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,20.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==1){
						
						swimStatesTime[1]=0.15f;
						
						swimTargets[1, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[1, head]=ToValidAngle(new Vector3(0.0f,0.0f,-5.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[1, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine. Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[1, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f*swimStatesTime[1])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[1, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f*swimStatesTime[1])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[1, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[1, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,-3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[1, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,-9.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[1, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,3.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[1, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,-35.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==2){
						
						swimStatesTime[2]=0.35f;
						
						swimTargets[2, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[2, head]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[2, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine. Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[2, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f*swimStatesTime[2])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[2, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f*swimStatesTime[2])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[2, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[2, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[2, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[2, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[2, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==3){
						
						swimStatesTime[3]=0.15f;
						
						swimTargets[3, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[3, head]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[3, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-10.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[3, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f*swimStatesTime[3])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[3, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f*swimStatesTime[3])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[3, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[3, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[3, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,3.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[3, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[3, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,30.0f)*amplitude+defaultRotationStamp[tail06]);
					}
				}//LEAN_FORWARD
				// Right lean tilts the root -10 on x, turns the head +15 on y, sets every tail
				// bone to -3 on y, and holds Lfin at one fixed offset in all states. The time is
				// set after the targets because no offset here uses it.
				if(leanState==LEAN_RIGHT){
				
					if(swimStateIndex==0){
						
						swimTargets[0, root]=ToValidAngle(new Vector3(-10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[0, head]=ToValidAngle(new Vector3(0.0f,15.0f,5.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[0, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-10.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[0, tail01]=ToValidAngle(new Vector3(0.0f,-3.0f,-5.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[0, tail02]=ToValidAngle(new Vector3(0.0f,-3.0f,-5.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[0, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[0, tail03]=ToValidAngle(new Vector3(0.0f,-3.0f,-10.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[0, tail04]=ToValidAngle(new Vector3(0.0f,-3.0f,-9.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[0, tail05]=ToValidAngle(new Vector3(0.0f,-3.0f,-10.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[0, tail06]=ToValidAngle(new Vector3(-5.0f,0.0f,20.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[0]=0.35f;
					}
					if(swimStateIndex==1){
						
						swimTargets[1, root]=ToValidAngle(new Vector3(-10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[1, head]=ToValidAngle(new Vector3(0.0f,15.0f,0.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[1, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[1, tail01]=ToValidAngle(new Vector3(0.0f,-3.0f,0.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[1, tail02]=ToValidAngle(new Vector3(0.0f,-3.0f,0.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[1, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[1, tail03]=ToValidAngle(new Vector3(0.0f,-3.0f,-3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[1, tail04]=ToValidAngle(new Vector3(0.0f,-3.0f,-9.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[1, tail05]=ToValidAngle(new Vector3(0.0f,-3.0f,3.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[1, tail06]=ToValidAngle(new Vector3(-5.0f,0.0f,-35.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[1]=0.15f;
					}
					if(swimStateIndex==2){
						
						swimTargets[2, root]=ToValidAngle(new Vector3(-10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[2, head]=ToValidAngle(new Vector3(0.0f,15.0f,-5.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[2, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[2, tail01]=ToValidAngle(new Vector3(0.0f,-3.0f,5.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[2, tail02]=ToValidAngle(new Vector3(0.0f,-3.0f,5.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[2, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[2, tail03]=ToValidAngle(new Vector3(0.0f,-3.0f,3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[2, tail04]=ToValidAngle(new Vector3(0.0f,-3.0f,5.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[2, tail05]=ToValidAngle(new Vector3(0.0f,-3.0f,5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[2, tail06]=ToValidAngle(new Vector3(-5.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[2]=0.35f;
					}
					if(swimStateIndex==3){
						
						swimTargets[3, root]=ToValidAngle(new Vector3(-10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[3, head]=ToValidAngle(new Vector3(0.0f,15.0f,0.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[3, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[3, tail01]=ToValidAngle(new Vector3(0.0f,-3.0f,0.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[3, tail02]=ToValidAngle(new Vector3(0.0f,-3.0f,0.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[3, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[3, tail03]=ToValidAngle(new Vector3(0.0f,-3.0f,3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[3, tail04]=ToValidAngle(new Vector3(0.0f,-3.0f,3.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[3, tail05]=ToValidAngle(new Vector3(0.0f,-3.0f,5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[3, tail06]=ToValidAngle(new Vector3(-5.0f,0.0f,45.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[3]=0.15f;
					}
				}//LEAN_RIGHT
				// Left lean mirrors the right-lean table with the x and y offsets negated, except
				// Lfin, which keeps the same offset.
				if(leanState==LEAN_LEFT){
				
					if(swimStateIndex==0){
						swimTargets[0, root]=ToValidAngle(new Vector3(10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[0, head]=ToValidAngle(new Vector3(0.0f,-15.0f,5.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[0, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-10.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[0, tail01]=ToValidAngle(new Vector3(0.0f,3.0f,-5.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[0, tail02]=ToValidAngle(new Vector3(0.0f,3.0f,-5.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[0, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[0, tail03]=ToValidAngle(new Vector3(0.0f,3.0f,-10.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[0, tail04]=ToValidAngle(new Vector3(0.0f,3.0f,-9.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[0, tail05]=ToValidAngle(new Vector3(0.0f,3.0f,-10.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[0, tail06]=ToValidAngle(new Vector3(5.0f,0.0f,20.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[0]=0.35f;
					}
					if(swimStateIndex==1){
						swimTargets[1, root]=ToValidAngle(new Vector3(10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[1, head]=ToValidAngle(new Vector3(0.0f,-15.0f,0.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[1, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[1, tail01]=ToValidAngle(new Vector3(0.0f,3.0f,0.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[1, tail02]=ToValidAngle(new Vector3(0.0f,3.0f,0.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[1, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[1, tail03]=ToValidAngle(new Vector3(0.0f,3.0f,-3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[1, tail04]=ToValidAngle(new Vector3(0.0f,3.0f,-9.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[1, tail05]=ToValidAngle(new Vector3(0.0f,3.0f,3.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[1, tail06]=ToValidAngle(new Vector3(5.0f,0.0f,-35.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[1]=0.15f;
					}
					if(swimStateIndex==2){
						swimTargets[2, root]=ToValidAngle(new Vector3(10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[2, head]=ToValidAngle(new Vector3(0.0f,-15.0f,-5.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[2, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[2, tail01]=ToValidAngle(new Vector3(0.0f,3.0f,5.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[2, tail02]=ToValidAngle(new Vector3(0.0f,3.0f,5.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[2, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[2, tail03]=ToValidAngle(new Vector3(0.0f,3.0f,3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[2, tail04]=ToValidAngle(new Vector3(0.0f,3.0f,5.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[2, tail05]=ToValidAngle(new Vector3(0.0f,3.0f,5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[2, tail06]=ToValidAngle(new Vector3(5.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[2]=0.35f;
					}
					if(swimStateIndex==3){
						swimTargets[3, root]=ToValidAngle(new Vector3(10.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[3, head]=ToValidAngle(new Vector3(0.0f,-15.0f,0.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[3, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[3, tail01]=ToValidAngle(new Vector3(0.0f,3.0f,0.0f)*amplitude+defaultRotationStamp[tail01]);
						swimTargets[3, tail02]=ToValidAngle(new Vector3(0.0f,3.0f,0.0f)*amplitude+defaultRotationStamp[tail02]);
						swimTargets[3, Lfin]=ToValidAngle(new Vector3(-21.0f,54.0f,-27.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[3, tail03]=ToValidAngle(new Vector3(0.0f,3.0f,3.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[3, tail04]=ToValidAngle(new Vector3(0.0f,3.0f,3.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[3, tail05]=ToValidAngle(new Vector3(0.0f,3.0f,5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[3, tail06]=ToValidAngle(new Vector3(5.0f,0.0f,45.0f)*amplitude+defaultRotationStamp[tail06]);
						
						swimStatesTime[3]=0.15f;
					}
				}//LEAN_LEFT
				// Up lean bends the head up to +15 on z and the tail chain mostly negative on z.
				// The tail01 and tail02 offsets scale with the state time; for example, -20 times
				// 0.35 gives -7 degrees in state 0.
				if(leanState==LEAN_UP){
					
					if(swimStateIndex==0){
						
						swimStatesTime[0]=0.35f;
						
						swimTargets[0, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[0, head]=ToValidAngle(new Vector3(0.0f,0.0f,15.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[0, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-9.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[0, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,-20.0f*swimStatesTime[0])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[0, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,-30.0f*swimStatesTime[0])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[0, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[0, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,-15.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[0, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,-19.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[0, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,-20.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[0, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,10.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==1){
						
						swimStatesTime[1]=0.15f;
						
						swimTargets[1, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[1, head]=ToValidAngle(new Vector3(0.0f,0.0f,10.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[1, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine. Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[1, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,-25.0f*swimStatesTime[1])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[1, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,-30.0f*swimStatesTime[1])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[1, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[1, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,-20.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[1, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,-7.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[1, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,-7.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[1, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,-35.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==2){
						
						swimStatesTime[2]=0.35f;
						
						swimTargets[2, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[2, head]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[2, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine. Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[2, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,-15.0f*swimStatesTime[2])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[2, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,-30.0f*swimStatesTime[2])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[2, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[2, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,-15.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[2, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,-5.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[2, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,-5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[2, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,-5.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==3){
						
						swimStatesTime[3]=0.15f;
						
						swimTargets[3, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[3, head]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[3, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine. Random.Range(-7.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[3, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,-25.0f*swimStatesTime[3])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[3, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,-30.0f*swimStatesTime[3])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[3, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[3, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,-20.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[3, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,-3.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[3, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,-5.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[3, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,20.0f)*amplitude+defaultRotationStamp[tail06]);
					}
				}//LEAN_UP
				// Down lean bends the head negative on z and the tail bones mostly positive, again
				// scaling tail01 and tail02 by the state time.
				if(leanState==LEAN_DOWN){
					
					if(swimStateIndex==0){
						
						swimStatesTime[0]=0.35f;
						
						swimTargets[0, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[0, head]=ToValidAngle(new Vector3(0.0f,0.0f,-15.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[0, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[0, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,20.0f*swimStatesTime[0])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[0, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,10.0f*swimStatesTime[0])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[0, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[0, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[0, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,1.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[0, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[0, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,30.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==1){
						
						swimStatesTime[1]=0.15f;
						
						swimTargets[1, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[1, head]=ToValidAngle(new Vector3(0.0f,0.0f,-20.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[1, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-5.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[1, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,15.0f*swimStatesTime[1])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[1, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f*swimStatesTime[1])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[1, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[1, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,7.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[1, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,1.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[1, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,13.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[1, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,-25.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==2){
						
						swimStatesTime[2]=0.35f;
						
						swimTargets[2, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[2, head]=ToValidAngle(new Vector3(0.0f,0.0f,-15.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[2, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine.Random.Range(-3.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[2, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,20.0f*swimStatesTime[2])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[2, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,10.0f*swimStatesTime[2])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[2, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[2, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,13.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[2, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,15.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[2, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,15.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[2, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,15.0f)*amplitude+defaultRotationStamp[tail06]);
					}
					if(swimStateIndex==3){
						
						swimStatesTime[3]=0.15f;
						
						swimTargets[3, root]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[root]);
						swimTargets[3, head]=ToValidAngle(new Vector3(0.0f,0.0f,-10.0f)*amplitude+defaultRotationStamp[head]);
						swimTargets[3, jaw]=ToValidAngle(new Vector3(0.0f,0.0f,UnityEngine. Random.Range(-7.0f,0.0f))*amplitude+defaultRotationStamp[jaw]);
						swimTargets[3, tail01]=ToValidAngle(new Vector3(0.0f,0.0f,15.0f*swimStatesTime[3])*amplitude+defaultRotationStamp[tail01]);
						swimTargets[3, tail02]=ToValidAngle(new Vector3(0.0f,0.0f,5.0f*swimStatesTime[3])*amplitude+defaultRotationStamp[tail02]);
						swimTargets[3, Lfin]=ToValidAngle(new Vector3(0.0f,0.0f,0.0f)*amplitude+defaultRotationStamp[Lfin]);
						
						swimTargets[3, tail03]=ToValidAngle(new Vector3(0.0f,0.0f,13.0f)*amplitude+defaultRotationStamp[tail03]);
						swimTargets[3, tail04]=ToValidAngle(new Vector3(0.0f,0.0f,13.0f)*amplitude+defaultRotationStamp[tail04]);
						swimTargets[3, tail05]=ToValidAngle(new Vector3(0.0f,0.0f,15.0f)*amplitude+defaultRotationStamp[tail05]);
						swimTargets[3, tail06]=ToValidAngle(new Vector3(0.0f,0.0f,40.0f)*amplitude+defaultRotationStamp[tail06]);
					}
				}//LEAN_DOWN
				
				// The first state, and a state change right after a lean change, get 0.7 of the
				// cycle, a longer blend than ShakeTail's 0.5.
				if(firstTimeSwim || leanState!=lastLeanState){
					swimStatesTime[swimStateIndex]=0.7f;
				}
				
				// Speeds for the new state, measured from the stamp just taken. The entry of an
				// unstepped bone is computed but never applied.
				for(int i=0;i<13;i++){
					swimRotationSpeeds[i]=ComputeSpeeds(swimRotationStamp[i],swimTargets[swimStateIndex,i],timeForOneCicle*swimStatesTime[swimStateIndex]);
				}
				
				firstTimeSwim=false;
			}//SumBool
		}//amplitude
		// Shared with ShakeTail and written on every call, resets included.
		lastLeanState=leanState;
	}//Swim
	//=====
	public bool TrsfRotate(Transform trsf,Vector3 targetEulerAngles,Vector3 speeds){
		
		// Steps one bone toward targetEulerAngles at the signed per-second speeds from
		// ComputeSpeeds. Returns true once no axis has more than one step left.
		stillRotating=false;
		
		// Current angles are wrapped and rounded so the short-way difference is taken between two
		// values in [0,360).
		trstLocalEulerAngles=ToValidAngle(trsf.localEulerAngles);
		
		anglesShortWay=ShortWay(trstLocalEulerAngles,targetEulerAngles);
		
		// Turns degrees per second into degrees for this frame. The direction comes from the
		// speed's sign, not from the remaining difference.
		speeds*=frameDeltaTime;
		
		// An axis moves only if its speed is non-zero and more than one step plus 0.001 degrees
		// remains; otherwise its step is zeroed. Example: 28.6 degrees per second at 0.02 s is
		// 0.572 per frame, so with 0.5 left the axis stops short without snapping.
		if(speeds.x!=0.0f && (Mathf.Abs(anglesShortWay.x)>Mathf.Abs(speeds.x)+0.001f)){
			
			stillRotating=true;
			}
		else{
			speeds.x=0.0f;
			}
			
		if(speeds.y!=0.0f && (Mathf.Abs(anglesShortWay.y)>Mathf.Abs(speeds.y)+0.001f)){
			
			stillRotating=true;
			}
		else{
			speeds.y=0.0f;
			}
			
		if(speeds.z!=0.0f && (Mathf.Abs(anglesShortWay.z)>Mathf.Abs(speeds.z)+0.001f)){
			
			stillRotating=true;
			}
		else{
			speeds.z=0.0f;
			}
		
		// The rotation is rebuilt from the wrapped current angles plus the steps. When no axis
		// moves, the transform is left untouched.
		if(stillRotating){
				trsf.localRotation=Quaternion.Euler(trstLocalEulerAngles.x+speeds.x,trstLocalEulerAngles.y+speeds.y,trstLocalEulerAngles.z+speeds.z);
			}
		// Inverted so that true means arrived, as SumBool expects.
		return !stillRotating;
	}//TrsfRotate
	//=======
	public bool TrsfTranslate(Transform trsf,Vector3 targetPos,Vector3 speeds){
	
		// Uses Time.deltaTime directly rather than frameDeltaTime. The speeds are unsigned
		// magnitudes, given a sign per axis below.
		float deltaTime=Time.deltaTime;
		
		bool somethingChanged=false;
		
		// The axis moves while its distance exceeds one step, and its speed turns negative when
		// the target is lower. Example: y at 1.0 heading to 0.0 at 0.2 units per second with 0.02
		// s frames moves down 0.004 per frame.
		if(Mathf.Abs(trsf.localPosition.x-targetPos.x)>Mathf.Abs(speeds.x*deltaTime)){
			
			somethingChanged=true;
			
			if(trsf.localPosition.x>targetPos.x){
				speeds.x*=-1.0f;
			}
		}
		else{
			// Within one step the axis stops short of the target without snapping.
			speeds.x=0.0f;
		}
		
		if(Mathf.Abs(trsf.localPosition.y-targetPos.y)>Mathf.Abs(speeds.y*deltaTime)){
			
			somethingChanged=true;
			
			if(trsf.localPosition.y>targetPos.y){
				speeds.y*=-1.0f;
			}
		}
		else{
			speeds.y=0.0f;
		}
		
		if(Mathf.Abs(trsf.localPosition.z-targetPos.z)>Mathf.Abs(speeds.z*deltaTime)){
			
			somethingChanged=true;
			
			if(trsf.localPosition.z>targetPos.z){
				speeds.z*=-1.0f;
			}
		}
		else{
			speeds.z=0.0f;
		}
		
		if(somethingChanged){
			
			trsf.localPosition=new Vector3(trsf.localPosition.x+deltaTime*speeds.x,trsf.localPosition.y+deltaTime*speeds.y,trsf.localPosition.z+deltaTime*speeds.z);
		}
		
		// True means every axis is within one step of the target.
		return !somethingChanged;
	}//TrsfTranslate
	//=======
	public Vector3 ComputeSpeeds(Vector3 FromEulerAngles, Vector3 ToEulerAngles, float timeToComplete){
		
		// Signed degrees per second that carry FromEulerAngles to ToEulerAngles the short way in
		// timeToComplete seconds. Example: from 350 to 10 over 0.5 s gives +40.
		if(ValidAngles(FromEulerAngles,ToEulerAngles)){
			rotatingSpeeds=ShortWay(FromEulerAngles, ToEulerAngles);
		}
		else{
			rotatingSpeeds=ShortWay(ToValidAngle(FromEulerAngles),ToValidAngle(ToEulerAngles));
		}
		rotatingSpeeds.x/=timeToComplete;
		rotatingSpeeds.y/=timeToComplete;
		rotatingSpeeds.z/=timeToComplete;

		return rotatingSpeeds;
	}//Computespeeds
	//=======
	public Vector3[] GetRotationStamp(){
		// Reads every bone's local Euler angles, clamped to [0,360], into the shared buffer and
		// returns that buffer. References returned by earlier calls therefore see the new values
		// too.
		for(int i=0;i<13;i++){
			
			getRotationStampTemp=dolphinBones[i].localEulerAngles;
			
			getRotationStamp[i].x=Mathf.Clamp(getRotationStampTemp.x,0.0f,360.0f);
			getRotationStamp[i].y=Mathf.Clamp(getRotationStampTemp.y,0.0f,360.0f);
			getRotationStamp[i].z=Mathf.Clamp(getRotationStampTemp.z,0.0f,360.0f);
		}
		return getRotationStamp;
	}//GetRotationStamp
	//========
	public Vector3[] GetPositionStamp(){
		// Stores local positions for all bones, then overwrites slot 0 (dolphinTransform) with its
		// world position.
		for(int i=0;i<13;i++){
			getPositionStamp[i]=dolphinBones[i].localPosition;
		}
		
		getPositionStamp[dolphinTransform]=dolphinBones[dolphinTransform].position;
		
		return getPositionStamp;
	}//GetPositionStamp
	//=================
	public Vector3 ShortWay(Vector3 FromAngle, Vector3 ToAngle){
		
		// Wraps both sides only when some component is outside [0,360].
		if(!ValidAngles(FromAngle,ToAngle)){
			FromAngle=ToValidAngle(FromAngle);
			ToAngle=ToValidAngle(ToAngle);
		}
		
		// The difference is From minus To. The result is To minus From, moved into [-180,180] by
		// adding or subtracting 360.
		diffFromTo.x=FromAngle.x-ToAngle.x;
		diffFromTo.y=FromAngle.y-ToAngle.y;
		diffFromTo.z=FromAngle.z-ToAngle.z;
		
		// Trace: from 350 to 10 gives a difference of 340, first -340, then 360-340 = +20, so the
		// bone goes forward through 0. From 10 to 350 gives -340, then 340, then -360+340 = -20. A
		// difference of exactly 180 yields -180, and -180 yields +180.
		if(diffFromTo.x>0){
			directionSign.x= - diffFromTo.x;
		}
		if(diffFromTo.x>180){
			directionSign.x= 360 - diffFromTo.x;
		}
		if(diffFromTo.x<=0){
			directionSign.x= - diffFromTo.x;
		}
		if(diffFromTo.x<-180){
			directionSign.x= -360 - diffFromTo.x;
		}
		
		if(diffFromTo.y>0){
			directionSign.y= - diffFromTo.y;
		}
		if(diffFromTo.y>180){
			directionSign.y= 360 - diffFromTo.y;
		}
		if(diffFromTo.y<=0){
			directionSign.y= - diffFromTo.y;
		}
		if(diffFromTo.y<-180){
			directionSign.y= -360 - diffFromTo.y;
		}
		
		if(diffFromTo.z>0){
			directionSign.z= - diffFromTo.z;
		}
		if(diffFromTo.z>180){
			directionSign.z= 360 - diffFromTo.z;
		}
		if(diffFromTo.z<=0){
			directionSign.z= - diffFromTo.z;
		}
		if(diffFromTo.z<-180){
			directionSign.z= -360 - diffFromTo.z;
		}
		
		return directionSign;
	}
	//================
	bool ValidAngles(Vector3 FromAngle, Vector3 ToAngle){
		// True only when all six components lie in [0,360] with both bounds included, so 360
		// itself is left unwrapped by callers that check this first.
		if(FromAngle.x<0.0f || FromAngle.x>360.0f || FromAngle.y<0.0f || FromAngle.y>360.0f || FromAngle.z<0.0f || FromAngle.z>360.0f
			|| ToAngle.x<0.0f || ToAngle.x>360.0f || ToAngle.y<0.0f || ToAngle.y>360.0f || ToAngle.z<0.0f || ToAngle.z>360.0f){
			return false;
			
			}
		return true;
	}//ValidAngles
	//================
	public Vector3 ToValidAngle(Vector3 passedAngle){
		
		// Negatives get 360 added once, and values of 360 or more are reduced modulo 360, so (-90,
		// 370, 45) becomes (270, 10, 45). A component below -360 stays negative.
		tempValidAngle=passedAngle;
	
		if(passedAngle.x<0.0f){
			tempValidAngle.x=360.0f+passedAngle.x;
		}
		else if(passedAngle.x>=360.0f){
			tempValidAngle.x=passedAngle.x%360.0f;
		}
		
		if(passedAngle.y<0.0f){
			tempValidAngle.y=360.0f+passedAngle.y;
		}
		else if(passedAngle.y>=360.0f){
			tempValidAngle.y=passedAngle.y%360.0f;
		}
		
		if(passedAngle.z<0.0f){
			tempValidAngle.z=360.0f+passedAngle.z;
		}
		else if(passedAngle.z>=360.0f){
			tempValidAngle.z=passedAngle.z%360.0f;
		}
		
		// Rounds to five decimal places after wrapping, so a tiny negative such as -0.000001 comes
		// out as 360 rather than near 0.
		tempValidAngle.x=(float)System.Math.Round(tempValidAngle.x,5);
		tempValidAngle.y=(float)System.Math.Round(tempValidAngle.y,5);
		tempValidAngle.z=(float)System.Math.Round(tempValidAngle.z,5);

		return tempValidAngle;
	
	}//ToValidAngle
	//================
	public bool[] InitBool(int vectLength,bool boolValue){
		// Sets the first vectLength entries of the shared boolVect and returns that array. A
		// vectLength above 13 throws IndexOutOfRangeException, and entries past vectLength keep
		// their old values.
		for(int i=0;i<vectLength;i++){
			boolVect[i]=boolValue;
		}
		return boolVect;
	}//InitBool
	//=================
	public bool SumBool(bool[] fwdFlags){
		
		// Works as a logical AND: returns false at the first false entry, and true when all
		// entries are true or the array is empty.
		foreach(bool f in fwdFlags){
			if(f==false){
				return f;
			}
		}
		
		return true;
	}//SumBool
	
	/// <summary>
	/// Absolute value. Zero, negative zero and NaN all return 0, because neither comparison holds
	/// for them.
	/// </summary>
	float MyAbs(float passedValue){
		if(passedValue>0.0f){
			return passedValue;
		}
		if(passedValue<0.0f){
			return -passedValue;
		}
		return 0.0f;
	}
}//class
}
