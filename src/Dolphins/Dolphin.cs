/*
 * Builds a dolphin from a scene transform; the body comes first because movements take it, and
 * scenarios take both.
 */
using UnityEngine;

namespace Dolphins
{
	public class Dolphin
	{
		
		public DolphinBody body;
		public DolphinMovements movements;
		public DolphinScenarios scenarios;
		
		
		public Dolphin(Transform passedDolphinTransform)
		{
			body = new DolphinBody(passedDolphinTransform);
			movements = new DolphinMovements(body);
			scenarios = new DolphinScenarios (body, movements);
		}
	}
}
