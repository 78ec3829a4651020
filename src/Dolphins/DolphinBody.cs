/*
 * Finds thirteen named child transforms of a dolphin object, stores them in a fixed array indexed
 * by the integer constants, and records their starting pose. The constructor fills the array
 * before taking both stamps, because each stamp method reads every slot. The stamp methods can be
 * called again later to capture the current pose in the same layout.
 */
using UnityEngine;

namespace Dolphins
{
	public class DolphinBody
	{
		/// <summary>
		/// Sized 13 to match the constants 0 to 12; every loop below assumes this length.
		/// </summary>
		public Transform[] bones = new Transform[13];
		
		public const int dolphinTransform = 0;
		public const int dolphin = 1;
		public const int root = 2;
		public const int head = 3;
		public const int jaw = 4;
		public const int tail01 = 5;
		public const int tail02 = 6;
		public const int Lfin = 7;
		public const int Rfin = 8;
		public const int tail03 = 9;
		public const int tail04 = 10;
		public const int tail05 = 11;
		public const int tail06 = 12;
		
		public DolphinMovements Movements;
		public DolphinScenarios Scenarios;
		public AudioSource sound;
		
		/// <summary>
		/// Captured once in the constructor; the getters hand back these same arrays, not copies.
		/// </summary>
		Vector3[] defaultPositionStamp = new Vector3[13];
		Vector3[] defaultRotationStamp = new Vector3[13];
		
		public DolphinBody(Transform transformdolphin)
		{
			AssignBones(transformdolphin);
			
			defaultRotationStamp = GetRotationStamp();
			defaultPositionStamp= GetPositionStamp();
			// Null if the dolphin object has no AudioSource component.
			sound = transformdolphin.GetComponent<AudioSource>();
			
		}
		
		
		
		private void AssignBones(Transform transformdolphin)
		{
			// Root
			
			bones[dolphinTransform] = transformdolphin;
			// Paths are relative to transformdolphin; a missing child leaves its slot null, and
			// the stamp methods then throw when they read it.
			bones[dolphin] = transformdolphin.Find("dolphin");
			bones[root] = transformdolphin.Find("root");
			
			bones[head] = transformdolphin.Find("root/head");
			bones[jaw] = transformdolphin.Find("root/head/jaw");
			
			bones[tail01] = transformdolphin.Find("root/tail01");
			bones[tail02] = transformdolphin.Find ("root/tail01/tail02");
			bones[Lfin] = transformdolphin.Find ("root/tail01/tail02/L fin");
			bones[Rfin] = transformdolphin.Find("root/tail01/tail02/R fin");
			bones[tail03] = transformdolphin.Find("root/tail01/tail02/tail03");
			bones[tail04] = transformdolphin.Find("root/tail01/tail02/tail03/tail04");
			bones[tail05] = transformdolphin.Find("root/tail01/tail02/tail03/tail04/tail05");
			bones[tail06] = transformdolphin.Find("root/tail01/tail02/tail03/tail04/tail05/tail06");
		}
		
		public Vector3[] GetRotationStamp()
		{
			Vector3[] rotations = new Vector3[13];
			for (int i = 0; i < 13; i++)
			{
				// Clamp bounds each angle rather than wrapping it, so -10 becomes 0 and 370
				// becomes 360.
				rotations[i].x = Mathf.Clamp(bones[i].localEulerAngles.x, 0f,360f);
				rotations[i].y = Mathf.Clamp(bones[i].localEulerAngles.y, 0f,360f);
				rotations[i].z = Mathf.Clamp(bones[i].localEulerAngles.z, 0f,360f);
			}
			return rotations;
		}
		public Vector3[] GetPositionStamp()
		{
			Vector3[] positions = new Vector3[13];
			
			for (int i = 0; i < 13; i++)
			{
				positions[i].x =  bones[i].localPosition.x;
				positions[i].y =  bones[i].localPosition.y;
				positions[i].z =  bones[i].localPosition.z;
			}
			// Slot 0 gets the world position instead, recording where the whole dolphin sits in
			// the scene while the other bones stay relative to their parents.
			positions[dolphinTransform].x = bones[dolphinTransform].position.x;
			positions[dolphinTransform].y = bones[dolphinTransform].position.y;
			positions[dolphinTransform].z = bones[dolphinTransform].position.z;
			return positions;
		}
		public Vector3[] GetDefaultPositionStamp()
		{
			return defaultPositionStamp;
		}		
		public Vector3[] GetDefaultRotationStamp()
		{
			return defaultRotationStamp;
		}
	}	
}
