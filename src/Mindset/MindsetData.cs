/*
 * Turns a stream of raw single-channel samples into normalized frequency-band values and five
 * derived scores. The caller stores each sample in dataRaw and then calls UpdateData. Every call
 * shifts a 1024-sample sliding window, and every 64th call runs an FFT on it, so at 512 samples a
 * second the outputs refresh 8 times a second. Each refresh runs ComputeDataValues,
 * FilterDataValues, WeightDataValues and ComputeAlgorithmsValues in that order, each reading the
 * arrays the step before it filled. It then sets dataValuesStatus to DATA_CHANGED, which stays set
 * until a reader calls SetDataValuesReaded.
 */
using FFT_managed;
using UnityEngine;

namespace Mindset{
	public class MindsetData{

		/// <summary>
		/// Number of past updates averaged in FilterDataValues; at 8 updates a second, 40 slots
		/// span 5 seconds.
		/// </summary>
		private const int filterBufferLength = 40;
				
		/// <summary>
		/// NR_DATA_VALUES sizes the band arrays. ComputeDataValues writes indexes up to 4 in both
		/// branches, and WeightDataValues indexes weightingValues, which has 5 entries, so only 5
		/// runs without an IndexOutOfRangeException.
		/// </summary>
		public int 		NR_DATA_VALUES, FFT_LENGTH, BUFFER_LENGTH;
		/// <summary>
		/// DATA_UNCHANGED has no initializer and so is 0, distinct from DATA_CHANGED (1).
		/// </summary>
		public int		BUFFER_UPDATE_LENGTH, DATA_UNCHANGED;
		/// <summary>
		/// FFT bin indices, set in the constructor as Hz divided by FREQ_RES and truncated;
		/// ComputeDataValues treats both ends as inclusive.
		/// </summary>
		public int 		INDEX_DELTA_BEGIN    ,  INDEX_DELTA_END;
		public int 		INDEX_THETA_BEGIN    ,  INDEX_THETA_END;
		public int 		INDEX_ALPHA_BEGIN    ,  INDEX_ALPHA_END;
		public int 		INDEX_BETA_BEGIN     ,  INDEX_BETA_END;
		public int 		INDEX_GAMMA_BEGIN    ,  INDEX_GAMMA_END;
		public int 		INDEX_MAX_FREQUENCY;
		
		public int		INDEX_STUDY_FOCUS_BEGIN     ,  INDEX_STUDY_FOCUS_END;
		public int 		INDEX_STRESS_REDUCTION_BEGIN    ,  INDEX_STRESS_REDUCTION_END;
		public int 		INDEX_SCHUMANN_RESONANCE_BEGIN  ,  INDEX_SCHUMANN_RESONANCE_END;
		public int 		INDEX_CREATIVE_RELAXATION_BEGIN ,  INDEX_CREATIVE_RELAXATION_END;
		public int 		INDEX_DEEP_MEDITATION_BEGIN     ,  INDEX_DEEP_MEDITATION_END;
		
		/// <summary>
		/// Neither has an initializer, so both are 0, the first slot of dataValues and
		/// dataValuesAdditional.
		/// </summary>
		public int DELTA_KEY, STUDY_FOCUS_KEY; 
		public float SAMPLING_PERIOD;
		
		/// <summary>
		/// Every derived length and index in the constructor comes from these four; changing them
		/// after construction neither resizes buffers nor recomputes indices.
		/// </summary>
		public int 		SAMPLE_RATE = 512;
		public float 	TIME_RES    = 0.125f;
		public float 	FREQ_RES    = 0.5f;
		public int		POORSIGNAL_THRESHOLD = 60;
		
		/// <summary>
		/// Per-key gains applied before clamping to 0..1, ordered delta, theta, alpha, beta, gamma;
		/// the additional list follows study focus, stress reduction, Schumann resonance, creative
		/// relaxation, deep meditation.
		/// </summary>
		public float [] weightingValues = { 1, 2.5f, 2.5f, 2.5f, 5.0f };
		public float [] weightingValuesAdditional = { 10, 100, 10, 10, 10 };		

		public FFT fftObj;

		public double [] slidingDataBuffer;
		public double [] fftOutputRe, fftOutputIm, fftOutputMagnitude;

		/// <summary>
		/// Samples pushed since the last FFT; reset to 0 when it reaches BUFFER_UPDATE_LENGTH.
		/// </summary>
		private int bufferUpdateLag;		
		
		/// <summary>
		/// volatile applies to the array references only, not to their elements. The three arrays
		/// hold the stages: energy shares, moving averages, weighted and clamped results.
		/// </summary>
		private volatile float [] dataValues;
		private volatile float [] filteredDataValues;	
		private volatile float [] weightedDataValues;
		
		private volatile float [] dataValuesAdditional;
		private volatile float [] filteredDataValuesAdditional;	
		private volatile float [] weightedDataValuesAdditional;
		
		private float  [] dataValuesOld;
				
		/// <summary>
		/// Sum of squared magnitudes over bins 1..INDEX_MAX_FREQUENCY, the divisor for every band.
		/// </summary>
		private float signalEnergy;
		
		public int DATA_CHANGED = 1;
				
		/// <summary>
		/// Next history row to overwrite in the circular filterBuffer; it starts at the last row,
		/// 39, then wraps to 0.
		/// </summary>
		private int topIndex;
		private float [,] filterBuffer;
		
		private int topIndexAdditional;
		private float [,] filterBufferAdditional;
		
		private float dataAttention, dataMeditation, dataJoy;
		private float dataInnerPeace, dataEmpathy;
		
		//between [0] adn [200], 200 is poor signal, 0 is just fine
		public volatile float dataPoorsgn ;
		
		/// <summary>
		/// Read once by each UpdateData call as the newest sample.
		/// </summary>
		public volatile float dataRaw;
		
		public volatile float dataBattery;
				
		/// <summary>
		/// Set to DATA_CHANGED after each FFT cycle, and to DATA_UNCHANGED by the constructor and
		/// SetDataValuesReaded.
		/// </summary>
		public volatile int dataValuesStatus;
		
		/// <summary>
		/// GetAdditionalLogData fills slots 0..9; slots 10..14 stay 0.
		/// </summary>
		float [] logData;
		
		/// <summary>
		/// Band limits in Hz. For example, alpha 8..13 Hz at 0.5 Hz per bin becomes bins 16..26.
		/// Neighbouring bands share their edge bin, so bin 8 (4 Hz) is summed into both delta and
		/// theta.
		/// </summary>
		public float RANGE_DELTA_BEGIN        = 1,                  RANGE_DELTA_END        = 4;
		public float RANGE_THETA_BEGIN        = 4,                  RANGE_THETA_END        = 8;
		public float RANGE_ALPHA_BEGIN        = 8,                  RANGE_ALPHA_END        = 13;
		public float RANGE_BETA_BEGIN         = 13,                 RANGE_BETA_END         = 30;
		public float RANGE_GAMMA_BEGIN        = 30,                 RANGE_GAMMA_END        = 60;
		public float RANGE_MAX_FREQUENCY      = 60;
	
		public float RANGE_STUDY_FOCUS_BEGIN = 12,                  RANGE_STUDY_FOCUS_END = 14;		
		/// <summary>
		/// Equal begin and end select a single bin: 9 Hz is bin 18, 8 Hz is bin 16 and 4.5 Hz is
		/// bin 9.
		/// </summary>
		public float RANGE_STRESS_REDUCTION_BEGIN    = 9,           RANGE_STRESS_REDUCTION_END = 9;
		public float RANGE_SCHUMANN_RESONANCE_BEGIN  = 8,           RANGE_SCHUMANN_RESONANCE_END = 8;
		public float RANGE_CREATIVE_RELAXATION_BEGIN = 5,           RANGE_CREATIVE_RELAXATION_END = 7;
		public float RANGE_DEEP_MEDITATION_BEGIN     = 4.5f,        RANGE_DEEP_MEDITATION_END = 4.5f;
		
		/// <summary>
		/// Together with the zero-valued DELTA_KEY and STUDY_FOCUS_KEY, these keys address slots
		/// 0..4 of each array.
		/// </summary>
		public int   THETA_KEY = 1,          ALPHA_KEY = 2,          BETA_KEY  = 3,           GAMMA_KEY =4 ;
		public int   STRESS_REDUCTION_KEY = 1, SCHUMANN_RESONANCE_KEY = 2, CREATIVE_RELAXATION_KEY= 3, DEEP_MEDITATION_KEY = 4;
		
		/**< Constructor*/
		public MindsetData(int numberOfFrequencies){

			NR_DATA_VALUES = numberOfFrequencies;
						
			// Field initializers have already run, so 512 / 0.5 gives FFT_LENGTH 1024, a 2-second
			// window. BUFFER_UPDATE_LENGTH is 0.125 * 512 = 64 samples.
			FFT_LENGTH = (int)(SAMPLE_RATE  /  FREQ_RES);				
			BUFFER_LENGTH        = 	FFT_LENGTH;
			BUFFER_UPDATE_LENGTH = 	(int)(TIME_RES * SAMPLE_RATE);			//8 updates / sec

			SAMPLING_PERIOD = 1.0f / SAMPLE_RATE;
			
			INDEX_DELTA_BEGIN 		= (int)(RANGE_DELTA_BEGIN / FREQ_RES);
			INDEX_DELTA_END   		= (int)(RANGE_DELTA_END   / FREQ_RES);
			INDEX_THETA_BEGIN 		= (int)(RANGE_THETA_BEGIN / FREQ_RES);
			INDEX_THETA_END   		= (int)(RANGE_THETA_END   / FREQ_RES);
			INDEX_ALPHA_BEGIN 		= (int)(RANGE_ALPHA_BEGIN / FREQ_RES);
			INDEX_ALPHA_END   		= (int)(RANGE_ALPHA_END   / FREQ_RES);
			INDEX_BETA_BEGIN  		= (int)(RANGE_BETA_BEGIN  / FREQ_RES);
			INDEX_BETA_END    		= (int)(RANGE_BETA_END    / FREQ_RES);
			INDEX_GAMMA_BEGIN 		= (int)(RANGE_GAMMA_BEGIN / FREQ_RES);
			INDEX_GAMMA_END   		= (int)(RANGE_GAMMA_END   / FREQ_RES);
			// 60 Hz gives bin 120, the top of the energy sum and of the gamma band.
			INDEX_MAX_FREQUENCY	    = (int)(RANGE_MAX_FREQUENCY/ FREQ_RES);
						
			INDEX_STUDY_FOCUS_BEGIN			= (int)(RANGE_STUDY_FOCUS_BEGIN 		/ FREQ_RES);
			INDEX_STUDY_FOCUS_END   		= (int)(RANGE_STUDY_FOCUS_END	    / FREQ_RES);
			INDEX_STRESS_REDUCTION_BEGIN 	= (int)(RANGE_STRESS_REDUCTION_BEGIN/ FREQ_RES);
			INDEX_STRESS_REDUCTION_END   	= (int)(RANGE_STRESS_REDUCTION_END  / FREQ_RES);
			INDEX_SCHUMANN_RESONANCE_BEGIN	= (int)(RANGE_SCHUMANN_RESONANCE_BEGIN/FREQ_RES);
			INDEX_SCHUMANN_RESONANCE_END    = (int)(RANGE_SCHUMANN_RESONANCE_END  / FREQ_RES);
			INDEX_CREATIVE_RELAXATION_BEGIN = (int)(RANGE_CREATIVE_RELAXATION_BEGIN/FREQ_RES);
			INDEX_CREATIVE_RELAXATION_END  	= (int)(RANGE_CREATIVE_RELAXATION_END  / FREQ_RES);			
			INDEX_DEEP_MEDITATION_BEGIN     = (int)(RANGE_DEEP_MEDITATION_BEGIN    / FREQ_RES);
			INDEX_DEEP_MEDITATION_END       = (int)(RANGE_DEEP_MEDITATION_END      / FREQ_RES);			

			slidingDataBuffer   = new double[BUFFER_LENGTH];
	   		fftOutputMagnitude  = new double[BUFFER_LENGTH];	
			fftOutputRe         = new double[BUFFER_LENGTH];
	   		fftOutputIm         = new double[BUFFER_LENGTH];
	   	
	   		dataValues            = new float[NR_DATA_VALUES];
	   		dataValuesOld         = new float[NR_DATA_VALUES];
			filteredDataValues    = new float[NR_DATA_VALUES];
			weightedDataValues	  = new float[NR_DATA_VALUES];
			
	   		dataValuesAdditional      = new float[5];
	   		filteredDataValuesAdditional  = new float[5];
			weightedDataValuesAdditional  = new float[5];
		
			// Rows are history slots and columns are keys.
			filterBuffer = new float[filterBufferLength,NR_DATA_VALUES];
			topIndex     = filterBufferLength-1;
			
			filterBufferAdditional = new float[filterBufferLength,5];
			topIndexAdditional     = filterBufferLength-1;
				
			// ResetDataValues writes into the arrays allocated above, so it must come after them.
			ResetDataValues();
	   		
	   		dataValuesStatus = DATA_UNCHANGED;
	   		// Starting at 200, above the threshold of 60, keeps every band at zero until a better
	   		// signal reading is stored.
	   		dataPoorsgn = 200;
	
			SlidingBufferInit();
			fftObj = new FFT();
			// The FFT is initialized with the same length as the sliding buffer, which UpdateData
			// copies in whole.
			fftObj.Init(FFT_LENGTH);	
			
			logData = new float[15];
		}
	
		public void UpdateData(){

			// Each call consumes dataRaw once, so calling more or less often than once per sample
			// changes how much time the window covers.
			SlidingBufferUpdate(dataRaw); 
			bufferUpdateLag++;
		
			if (bufferUpdateLag >= BUFFER_UPDATE_LENGTH) {
			
				bufferUpdateLag = 0;
				
				// The samples are real-valued, so the window goes into the real part and the
				// imaginary part is zeroed.
				for (int i = 0; i < BUFFER_LENGTH; i++) {
					fftOutputRe[i] = slidingDataBuffer[i];
					fftOutputIm[i] = 0;
				}
				
				fftObj.Run(fftOutputRe,fftOutputIm,false);
				// The result replaces fftOutputMagnitude, which ComputeDataValues reads next.
				fftOutputMagnitude = fftObj.Magnitude(fftOutputRe,fftOutputIm);
				
				ComputeDataValues();									
				FilterDataValues();				
				WeightDataValues();
				ComputeAlgorithmsValues();					

				dataValuesStatus = DATA_CHANGED;
			}
		}
		
		public void SlidingBufferInit(){
		
			for (int i = 0; i < BUFFER_LENGTH; i++)
				slidingDataBuffer[i] = 0;
			
		}
		
		public void SlidingBufferUpdate(float lastSample){
		/*! 
			===Description===
			First shifts all the previous samples,remove the oldest one,
			hence sliding the buffer and add the last sample at the end.
		 */
			for (int i = 0; i < BUFFER_LENGTH - 1; i++)
				slidingDataBuffer[i] = slidingDataBuffer[i + 1];
		
			// Index 0 holds the oldest sample and the last index the newest; each call moves 1023
			// values.
			slidingDataBuffer[BUFFER_LENGTH - 1] = lastSample;
		}
		
		public void ComputeDataValues(){
				 
			// Only a reading below 60 computes bands. Otherwise all ten values become zero, and
			// those zeros then pull the moving averages down over the next 40 cycles.
			if (dataPoorsgn < POORSIGNAL_THRESHOLD){
				
	   			int i; double localSum;

				localSum = 0;
				// Starts at bin 1, so the bin-0 mean term is left out of the total.
				for (i = 1; i <= INDEX_MAX_FREQUENCY; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
				
				signalEnergy = (float) localSum;
				if (signalEnergy == 0)
					signalEnergy = 1;	// a flat signal: every band below is 0 too, so each reads 0, not 0/0
			
				localSum = 0;
				for (i = INDEX_DELTA_BEGIN; i <= INDEX_DELTA_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	// Each band value is its share of the 0.5–60 Hz energy; for example, band energy
			   	// 30 against a total of 200 gives 0.15. Because bands share edge bins, the five
			   	// shares need not sum to 1.
			   	dataValues[DELTA_KEY] = (float)localSum;
	   			dataValues[DELTA_KEY] /= signalEnergy;

				localSum = 0;
				for (i = INDEX_THETA_BEGIN; i <= INDEX_THETA_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValues[THETA_KEY] = (float)localSum;
	   			dataValues[THETA_KEY] /= signalEnergy;
	
				localSum = 0;
				for (i = INDEX_ALPHA_BEGIN; i <= INDEX_ALPHA_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValues[ALPHA_KEY] = (float)localSum;
	   			dataValues[ALPHA_KEY] /= signalEnergy;
	   		
				localSum = 0;
				for (i = INDEX_BETA_BEGIN; i <= INDEX_BETA_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValues[BETA_KEY] = (float)localSum;
	   			dataValues[BETA_KEY] /= signalEnergy;
	
				localSum = 0;
				for (i = INDEX_GAMMA_BEGIN; i <= INDEX_GAMMA_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValues[GAMMA_KEY] = (float)localSum;
	   			dataValues[GAMMA_KEY] /= signalEnergy;
				
				localSum = 0;
				for (i = INDEX_STUDY_FOCUS_BEGIN; i <= INDEX_STUDY_FOCUS_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValuesAdditional[STUDY_FOCUS_KEY] = (float)localSum;
	   			dataValuesAdditional[STUDY_FOCUS_KEY] /= signalEnergy;
					
				localSum = 0;
				for (i = INDEX_STRESS_REDUCTION_BEGIN; i <= INDEX_STRESS_REDUCTION_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValuesAdditional[STRESS_REDUCTION_KEY] = (float)localSum;
	   			dataValuesAdditional[STRESS_REDUCTION_KEY] /= signalEnergy;
	
				localSum = 0;
				for (i = INDEX_SCHUMANN_RESONANCE_BEGIN; i <= INDEX_SCHUMANN_RESONANCE_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValuesAdditional[SCHUMANN_RESONANCE_KEY] = (float)localSum;
	   			dataValuesAdditional[SCHUMANN_RESONANCE_KEY] /= signalEnergy;
	
				localSum = 0;
				for (i = INDEX_CREATIVE_RELAXATION_BEGIN; i <= INDEX_CREATIVE_RELAXATION_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValuesAdditional[CREATIVE_RELAXATION_KEY] = (float)localSum;
	   			dataValuesAdditional[CREATIVE_RELAXATION_KEY] /= signalEnergy;
	
				localSum = 0;
				for (i = INDEX_DEEP_MEDITATION_BEGIN; i <= INDEX_DEEP_MEDITATION_END; i++)
					localSum += fftOutputMagnitude [i] * fftOutputMagnitude [i];
			
			   	dataValuesAdditional[DEEP_MEDITATION_KEY] = (float)localSum;
	   			dataValuesAdditional[DEEP_MEDITATION_KEY] /= signalEnergy;
			}
			else {
			
			   	dataValues[DELTA_KEY] 			   = 0.0f;
			   	dataValues[THETA_KEY] 			   = 0.0f;
			   	dataValues[ALPHA_KEY] 			   = 0.0f;
			   	dataValues[BETA_KEY] 			   = 0.0f;
			   	dataValues[GAMMA_KEY] 			   = 0.0f;
			   	
			   	dataValuesAdditional[STUDY_FOCUS_KEY]          = 0.0f;
			   	dataValuesAdditional[STRESS_REDUCTION_KEY]     = 0.0f;
			   	dataValuesAdditional[SCHUMANN_RESONANCE_KEY]   = 0.0f;
			   	dataValuesAdditional[CREATIVE_RELAXATION_KEY]  = 0.0f;
			   	dataValuesAdditional[DEEP_MEDITATION_KEY]      = 0.0f;
			}
		}
		
		private void FilterDataValues(){
			
			for (int i=0; i < NR_DATA_VALUES; i++){
				// Running mean over 40 slots: remove the oldest value's fortieth, store the new
				// value, add its fortieth. From an all-zero history a value of 0.4 yields 0.01,
				// and reaches 0.4 only after 40 equal cycles.
				filteredDataValues[i] -= filterBuffer[topIndex, i] / filterBufferLength;         
				filterBuffer[topIndex, i] = dataValues[i];                     
				filteredDataValues[i] += dataValues[i] / filterBufferLength;
			}
			
			// The index advances once per cycle, after all keys have been written, so every key
			// shares the same slot.
			topIndex = (topIndex + 1) % filterBufferLength;
			
			for (int i=0; i < 5; i++){
				filteredDataValuesAdditional[i] -= filterBufferAdditional[topIndexAdditional, i] / filterBufferLength;         
				filterBufferAdditional[topIndexAdditional, i] = dataValuesAdditional[i];                     
				filteredDataValuesAdditional[i] += dataValuesAdditional[i] / filterBufferLength;
			}
			
			topIndexAdditional = (topIndexAdditional + 1) % filterBufferLength;
			
		}
		
		private void WeightDataValues(){
			
			for (int i=0; i < NR_DATA_VALUES; i++)
				weightedDataValues[i] = Mathf.Clamp(filteredDataValues[i] * weightingValues[i], 0, 1);
			
			for (int i=0; i < 5; i++)
				weightedDataValuesAdditional[i] = Mathf.Clamp(filteredDataValuesAdditional[i] * weightingValuesAdditional[i], 0, 1);

		}
		
		private void ComputeAlgorithmsValues(){
	

			// Every input is a weighted, clamped value, so each score works from inputs in 0..1.
			dataAttention = AttentionAlgorithm(weightedDataValues[THETA_KEY], weightedDataValues[BETA_KEY]);
			dataMeditation = MeditationAlgorithm(weightedDataValues[DELTA_KEY], weightedDataValues[THETA_KEY], weightedDataValues[BETA_KEY]);
	 		dataJoy = JoyAlgorithm(weightedDataValues[GAMMA_KEY], weightedDataValues[BETA_KEY]);

	 		dataInnerPeace = InnerPeaceAlgorithm(weightedDataValues[DELTA_KEY], weightedDataValues[THETA_KEY], weightedDataValues[ALPHA_KEY], weightedDataValues[BETA_KEY]);
	 		dataEmpathy = EmpathyAlgorithm(weightedDataValuesAdditional[SCHUMANN_RESONANCE_KEY], weightedDataValuesAdditional[DEEP_MEDITATION_KEY], weightedDataValues[THETA_KEY], weightedDataValues[ALPHA_KEY]);

		}
		
		/// <summary>
		/// Reports DATA_CHANGED if any band value differs from the previous call, then stores the
		/// current values as the new baseline.
		/// </summary>
		private void ComputeDataValuesStatus(){
			/*! Compare current value with last value 
				to see if the variable was updated or not */
				
			dataValuesStatus = DATA_UNCHANGED;
			for (int i = 0; i < NR_DATA_VALUES; i++){
				if (dataValues[i] != dataValuesOld[i])
					dataValuesStatus = DATA_CHANGED;	
					
				dataValuesOld[i] = dataValues[i];
			}
		}
		
		/// <summary>
		/// Clears band values, moving averages, their history and the five scores. The weighted
		/// arrays, topIndex, the sliding window and dataPoorsgn keep their contents until
		/// rewritten.
		/// </summary>
		public void ResetDataValues(){
			
			for (int i = 0; i < NR_DATA_VALUES; i++) {
				dataValues[i] = 0;
				filteredDataValues[i] = 0;
								
				for(int j=0; j < filterBufferLength; j++)
					filterBuffer[j,i] = 0;
					
			}

			dataAttention  = 0;
			dataMeditation = 0;
			dataJoy        = 0;
			
			for (int i = 0; i < 5; i++) {
				dataValuesAdditional[i] = 0;
				filteredDataValuesAdditional[i] = 0;
								
				for(int j=0; j < filterBufferLength; j++)
					filterBufferAdditional[j,i] = 0;
					
			}
			
			dataInnerPeace = 0;
			dataEmpathy    = 0;
		}

		public void ResetDataPoorSignal(){
			dataPoorsgn = 200;
		}
		/**< Accesors*/

		public float [] GetDataValues(){ return weightedDataValues;}	
		/// <summary>
		/// The getters return the internal arrays themselves, so callers see later updates in
		/// place, and any writes a caller makes change the stored values.
		/// </summary>
		public float [] GetDataValuesAdditional(){ return weightedDataValuesAdditional;}	
		/// <summary>
		/// Returns the same array as GetDataValues.
		/// </summary>
		public float [] GetWeightedDataValues(){ return weightedDataValues;}
		public int GetDataValuesStatus(){ return dataValuesStatus;}

		public float GetDataAttention()   { return dataAttention;}
		public float GetDataMeditation()  { return dataMeditation;}
		public float GetDataJoy()         { return dataJoy;}	
		public float GetDataInnerPeace()  { return dataInnerPeace;}	
		public float GetDataEmpathy()     { return dataEmpathy;}	
		public float GetDataPoorSignal()  { return dataPoorsgn;}	
		public float GetDataBattery()     { return dataBattery;}		
		public float GetDataRaw() 		  { return dataRaw; } 	
		
		/// <summary>
		/// Refills and returns the same array on every call; slots 3..7 are the weighted additional
		/// values in key order.
		/// </summary>
		public float [] GetAdditionalLogData(){
				
			logData[0] = dataAttention;
			logData[1] = dataMeditation;
			logData[2] = dataJoy;

			logData[3] = weightedDataValuesAdditional[0];
			logData[4] = weightedDataValuesAdditional[1];
			logData[5] = weightedDataValuesAdditional[2];
			logData[6] = weightedDataValuesAdditional[3];
			logData[7] = weightedDataValuesAdditional[4];
					
			logData[8] = dataInnerPeace;
			logData[9] = dataEmpathy;			
			
			return logData;
		}
				
		/// <summary>
		/// The next FFT cycle sets the status back to DATA_CHANGED.
		/// </summary>
		public void SetDataValuesReaded(){dataValuesStatus = DATA_UNCHANGED;}	
		
		
		// temporarly algoorithms 
		private float AttentionAlgorithm(float thetaValue, float betaValue) {
			
			// For example, theta 0.3 plus beta 0.9 clamps to 1.
			float attention=Mathf.Clamp(thetaValue+betaValue,0,1);
			return attention;
		}

		private float MeditationAlgorithm(float deltaValue, float thetaValue, float betaValue) {
					
			// Only delta affects the result: 0.3 gives 0.6, and 0.5 or more gives 1.
			return Mathf.Clamp(2*deltaValue,0,1);
		}
		
		private float JoyAlgorithm(float gammaValue, float betaValue) {
			
			float factor;
			
			// ComputeAlgorithmsValues passes values clamped to 0..1, so this branch applies there:
			// factor uses gamma in 0..1, then both are rescaled to percent. With gamma 0.2 and
			// beta 0.8, factor = 9.6 and joy = (20 + 0.6 * 9.6) * 0.01 = 0.2576; beta above 0.5
			// raises the result and beta below 0.5 lowers it.
			if(gammaValue <= 1 && betaValue <= 1){
				factor=15*(1-gammaValue)*(1-gammaValue);
				betaValue=betaValue*100;
				gammaValue=gammaValue*100;
			}
			else factor = 15 * (1-gammaValue*0.01f) * (1-gammaValue*0.01f);
			
			float joy = Mathf.Clamp((gammaValue + 0.01f*(2 * betaValue-100) * factor)*0.01f,0,1);
			return joy;
		}
		
		private float EmpathyAlgorithm(float schumannResonance, float deepMeditation, float  thetaValue, float alphaValue){
		
			// The weights sum to 3.25, so all-1 inputs give exactly 1. For example, 0.4, 0.2, 0.6
			// and 0.8 give 1.5 / 3.25 ≈ 0.46.
			return Mathf.Clamp((schumannResonance  + deepMeditation + 0.5f*thetaValue + 0.75f*alphaValue)/3.25f, 0, 1);
		}
		
		
		private float InnerPeaceAlgorithm(float deltaValue, float thetaValue, float alphaValue, float betaValue){																		
			// Beta at or below 0.0001 returns 1 instead of dividing by a near-zero value. For
			// example, delta 0.2, theta 0.4, alpha 0.4 and beta 0.5 give 0.35 / 0.5 = 0.7.
			if (betaValue > 0.0001f)
				return Mathf.Clamp((0.25f*deltaValue + 0.5f*thetaValue + 0.25f*alphaValue)/betaValue, 0, 1);
			
			return 1;
		} 
   	
   	}
}
