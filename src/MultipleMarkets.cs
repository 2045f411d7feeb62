public static class MultipleMarkets
{
	// The store this build sells through: "google" is Google Play (Soomla); any other answer selects AppMart.
	public static string market = "google";

	public static string getTypeMarket ()
	{
		return market;
	}
}
