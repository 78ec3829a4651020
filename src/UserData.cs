/*
 * Holds one user's media records: an ID, a records URL with a placeholder default, purchased items
 * with durations, and available items with prices and product IDs.
 */
using UnityEngine;

//the media data bases of each user
public class UserData
{
    public string userRecordsURL = "no records";
    public int userID;
    public pmedia[] purchased;
	public amedia[] available; 
	public int recCount;

	public struct amedia
	{
		public string name;
		public string id;
		public string url;
		public string price;
		public string productid;
	};

	public struct pmedia
	{
		public string name;
		public string id;
		public string url;
		public string duration;
	};
}
