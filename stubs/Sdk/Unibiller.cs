// Stand-in for the app-store billing SDK. Its catalogue is the game's inventory file
// (Resources/inventory.txt: id, price, currency, for sale). It answers unpaid: a purchase fails and
// a restore restores nothing. Only test code sets paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PurchasableItem
{
	public string Id;
	public bool AvailableToPurchase;
	public string isoCurrencySymbol;
	public decimal priceInLocalCurrency;

	public string localizedPriceString {
		get { return (isoCurrencySymbol == "USD" ? "$" : isoCurrencySymbol == "GBP" ? "£" : isoCurrencySymbol == "JPY" ? "¥" : string.Empty) + priceInLocalCurrency.ToString ("F2", CultureInfo.InvariantCulture); }
	}
}

public static class Unibiller
{
	/// <summary>Whether the store takes payment; false here, set true only by tests.</summary>
	public static bool paid;
	static Dictionary<string, PurchasableItem> items;
	static readonly List<string> owned = new List<string> ();

	internal static void Reset ()
	{
		paid = false;
		items = null;
		owned.Clear ();
	}

	/// <summary>Reads the catalogue; true when the store is ready.</summary>
	public static bool Initialise ()
	{
		items = new Dictionary<string, PurchasableItem> ();
		TextAsset catalogue = Resources.Load<TextAsset> ("inventory");
		string[] lines = catalogue.text.Replace ("\r", string.Empty).Split ('\n');
		for (int i = 1; i < lines.Length; i++) {
			string[] cells = lines [i].Split ('\t');
			if (cells.Length >= 4) {
				items [cells [0]] = new PurchasableItem { Id = cells [0], priceInLocalCurrency = decimal.Parse (cells [1], CultureInfo.InvariantCulture), isoCurrencySymbol = cells [2], AvailableToPurchase = cells [3] == "1" };
			}
		}
		return true;
	}

	public static PurchasableItem GetPurchasableItemById (string _id)
	{
		PurchasableItem item;
		return items != null && items.TryGetValue (_id, out item) ? item : null;
	}

	/// <summary>Asks the store to buy an item; the answer (true when bought) comes to the callback.</summary>
	public static void InitiatePurchase (string _id, Action<string, bool> _done)
	{
		PurchasableItem item = GetPurchasableItemById (_id);
		bool bought = paid && item != null && item.AvailableToPurchase;
		if (bought) {
			owned.Add (_id);
		}
		Host.Report ("billing", "purchase of " + _id + (bought ? " completed" : " failed: not paid"));
		_done (_id, bought);
	}

	/// <summary>Asks the store for the items bought before; they come to the callback.</summary>
	public static void RestoreTransactions (Action<string[]> _done)
	{
		Host.Report ("billing", "restored " + owned.Count + " purchases");
		_done (owned.ToArray ());
	}
}
