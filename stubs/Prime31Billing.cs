// Stand-in for the Prime31 in-app billing plug-in (IAP, GoogleIAB, Utils): there is no store here.
// The store answers unpaid: every purchase calls back (false, reason); it knows product ids, not prices.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class StoreProduct
{
	public string productId;
}

public static class IAP
{
	public static void requestProductData (string[] iosProductIdentifiers, string[] androidProductIdentifiers, Action<List<StoreProduct>> completion)
	{
		completion(androidProductIdentifiers.Select(id => new StoreProduct { productId = id }).ToList());
	}

	public static void purchaseConsumableProduct (string productId, Action<bool, string> completion)
	{
		Purchase(productId, completion);
	}

	public static void purchaseNonconsumableProduct (string productId, Action<bool, string> completion)
	{
		Purchase(productId, completion);
	}

	static void Purchase (string productId, Action<bool, string> completion)
	{
		Console.WriteLine("store: purchase " + productId + " not paid");
		completion(false, "not paid: no store on this machine");
	}
}

public static class GoogleIAB
{
	public static void init (string publicKey)
	{
		Console.WriteLine("store: init billing");
	}
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject (object obj)
		{
			foreach (object item in obj as IEnumerable ?? new[] { obj })
				Console.WriteLine(string.Join(", ", item.GetType().GetFields().Select(f => f.Name + ": " + f.GetValue(item))));
		}
	}
}
