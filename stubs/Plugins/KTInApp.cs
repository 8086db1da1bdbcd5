// Stand-in for the maker's in-app billing wrapper (KTInApp): the store answers unpaid to every purchase and restore.
using System;
using UnityEngine;

public class KTInApp : MonoBehaviour
{
	static KTInApp instance;

	public event Action<string> KTPurchaseSuccessful;
	public event Action<string> KTPurchaseFailed;
	public event Action<string> KTRestorePurchaseSuccessful;
	public event Action<string> KTRestorePurchaseFailed;

	public static KTInApp SharedController()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	// the two flags are the real store's options; this store has nothing to set up
	public void InitializeInApps(string[] productIds, string[] productNames, bool flagA, bool flagB)
	{
	}

	public void Purchase(string productId, string payload)
	{
		Console.WriteLine("[store] purchase of " + productId + " refused (stand-in store: unpaid)");
		if (KTPurchaseFailed != null) KTPurchaseFailed("stand-in store: unpaid");
	}

	public void RestorePurchases()
	{
		Console.WriteLine("[store] restore refused (stand-in store: unpaid)");
		if (KTRestorePurchaseFailed != null) KTRestorePurchaseFailed("stand-in store: unpaid");
	}

	// test-only: the store reports a paid purchase
	public void ReportPurchaseForTest(string productId)
	{
		if (KTPurchaseSuccessful != null) KTPurchaseSuccessful(productId);
	}

	// test-only: the store reports a restored purchase
	public void ReportRestoreForTest(string productId)
	{
		if (KTRestorePurchaseSuccessful != null) KTRestorePurchaseSuccessful(productId);
	}
}
