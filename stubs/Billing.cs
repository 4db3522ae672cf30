// Stand-in for the store's in-app billing: no store; a purchase answers unpaid unless a test says otherwise.
using System;
using UnityEngine;

public static class Billing
{
	/// <summary>Set only by a test, to have purchases answer paid; the start never sets it.</summary>
	public static bool answerPaid;

	/// <summary>Buys sku and answers at once through onResult: true paid, false unpaid.</summary>
	public static void purchase(string sku, Action<bool> onResult)
	{
		Host.Log("purchase " + sku + ": " + (answerPaid ? "paid" : "unpaid"));
		onResult(answerPaid);
	}
}
