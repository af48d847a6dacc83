// Stand-in for the Chartboost ads SDK: there is no ad network here. Each call writes what was asked;
// an interstitial has nothing to show, so showInterstitial raises didFailToLoadInterstitial on the
// next frame, as a network answers after the call returns.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation();

		public override string ToString ()
		{
			return "Default";
		}
	}

	public enum CBImpressionError { NoAdToShow }

	public static class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;

		public static void cacheInterstitial (CBLocation location)
		{
			Console.WriteLine("Chartboost: cache interstitial at " + location);
		}

		public static void showInterstitial (CBLocation location)
		{
			Console.WriteLine("Chartboost: show interstitial at " + location);
			Engine.nextFrame += () => {
				if (didFailToLoadInterstitial != null)
					didFailToLoadInterstitial(location, CBImpressionError.NoAdToShow);
			};
		}
	}
}
