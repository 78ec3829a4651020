/*
 * Init finds the data-collection components on MainObject and records which ones exist. Run then
 * tells each one found to parse its final log and go on sending collected data. Init must run
 * before Run.
 */
using UnityEngine;

public class SendSessionRecords : MonoBehaviour
{
	private CollectAndSendData collectAndSendDataScript;
	private CollectAndSendDataD collectAndSendDataDScript;
	private bool collectAndSendDataHelix;
	private bool collectAndSendDataDolphins;

	public void Run()
	{
		if (collectAndSendDataHelix == true)
		{
			collectAndSendDataScript.ParseFinalLog();
			collectAndSendDataScript.CallContinueSendCollectedData();
		}
		if (collectAndSendDataDolphins == true)
		{
			collectAndSendDataDScript.ParseFinalLog();
			collectAndSendDataDScript.CallContinueSendCollectedData();
		}
	}

	public void Init()
	{
		collectAndSendDataHelix = false;
		collectAndSendDataDolphins = false;
		collectAndSendDataScript = GameObject.Find("MainObject").GetComponent<CollectAndSendData>();
		collectAndSendDataDScript = GameObject.Find("MainObject").GetComponent<CollectAndSendDataD>();

		if (collectAndSendDataScript != null)
		{
			collectAndSendDataHelix = true;
		}
		if (collectAndSendDataDScript != null)
		{
			collectAndSendDataDolphins = true;
		}
	}
}
