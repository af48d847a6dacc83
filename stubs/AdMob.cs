// Stand-in for the AdMob Android plug-in: there is no ad network here. Each call writes what was asked.
using System;

public enum AdMobAndroidAd { smartBanner }

public enum AdMobAdPlacement { TopCenter }

public static class AdMobAndroid
{
	public static void init (string unitId)
	{
		Console.WriteLine("AdMob: init " + unitId);
	}

	public static void requestInterstital (string unitId)
	{
		Console.WriteLine("AdMob: request interstitial " + unitId);
	}

	public static void createBanner (AdMobAndroidAd type, AdMobAdPlacement placement)
	{
		Console.WriteLine("AdMob: create banner " + type + " at " + placement);
	}

	public static void displayInterstital ()
	{
		Console.WriteLine("AdMob: display interstitial");
	}
}
