// Stand-in for the store's billing service (Billing): a purchase answers unpaid unless a test approved it first.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
	public static class BillingService
	{
		static readonly List<string> _approved = new List<string>();

		static BillingService() { EngineHost.OnReset += _approved.Clear; }

		// A test's call: the next purchase of this product succeeds.
		public static void Approve(string productId) => _approved.Add(productId);

		public static void Purchase(string productId, Action<bool> onResult)
		{
			bool paid = _approved.Remove(productId);
			Debug.Log("Purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
			if (onResult != null) onResult(paid);
		}
	}
}
