using UnityEngine;

/// <summary>
/// Delegate for Purchase State Changed event
/// </summary>
public delegate void InAppItemChanged(object sender, string ItemId);


/// <summary>
/// Product types
/// </summary>
[System.FlagsAttribute]
public enum InAppProductType {
	Local = 1,
	Store = 2,
}

/// <summary>
/// Purchase state.
/// </summary>
public enum InAppPurchaseState {
	Purchased,
	Restored,
	Failed,
	Refunded
}

/// <summary>
/// Purchase type.
/// </summary>
public enum InAppPurchaseType {
	Consumable, // Consumable
	NonConsumable, // Non consumable
	AutoRenewable, // Subscription
	FreeSubscriptions, // Free subscription
	NowRenewableSubscriptions // Non renewing subscription
}
