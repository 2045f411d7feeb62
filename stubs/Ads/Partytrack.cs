// Stand-in for the Partytrack attribution SDK: keeps what it was asked to send.
using System.Collections.Generic;

public static class Partytrack
{
	public static List<string> Starts = new List<string>();
	public static List<string> Events = new List<string>();
	public static List<string> Payments = new List<string>();

	public static void start(int appId, string appKey)
	{
		Starts.Add(appId + "," + appKey);
	}

	public static void sendEvent(string eventName)
	{
		Events.Add(eventName);
	}

	public static void sendPayment(string itemName, int itemQuantity, string itemPriceCurrency, double itemPrice)
	{
		Payments.Add(itemName + "," + itemQuantity + "," + itemPriceCurrency + "," + itemPrice);
	}
}
