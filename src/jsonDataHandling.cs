/*
 * Plain data shapes for titled text lists and result/message replies.
 */
using UnityEngine;

public class output {
	public struct response { public string title,text;};

	public response[] responsesList;
}

public class response {
	public string result;
	public string msg;
}
