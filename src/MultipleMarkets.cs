public static class MultipleMarkets
{
	// This build sells through Google Play (Soomla); any other answer selects AppMart.
	public static string getTypeMarket ()
	{
		return "google";
	}
}
