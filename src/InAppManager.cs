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

/// <summary>
/// Purchase state changed arguments
/// </summary>
public class InAppPurchaseArgs : System.EventArgs {
	public string ProductId { get; private set; }
	public InAppPurchaseState State { get; private set; }
	
	public InAppPurchaseArgs(string productId, InAppPurchaseState state) {
		ProductId = productId;
		State = state;
	}
}

/// <summary>
/// In-app purchases through the store's billing plugin
/// </summary>
public static class InAppManager {
	public static event System.EventHandler<InAppPurchaseArgs> PurchaseStateChanged;
	
	/// <summary>
	/// A product with no id is free; any other once the store answered Purchased or Restored.
	/// </summary>
	public static bool IsProductAvailable(string productId) {
		return string.IsNullOrEmpty(productId) || PlayerPrefs.GetInt("InApp" + productId) == 1;
	}
	
	public static void PurchaseProduct(string productId) {
		InAppPurchaseState state;
		using (var pluginClass = new AndroidJavaObject("com.syderix.InAppManager.InAppManager")) {
			state = (InAppPurchaseState)pluginClass.Call<int>("PurchaseProduct", productId);
		}
		if(state == InAppPurchaseState.Purchased || state == InAppPurchaseState.Restored) {
			PlayerPrefs.SetInt("InApp" + productId, 1);
		}
		if(PurchaseStateChanged != null) {
			PurchaseStateChanged(null, new InAppPurchaseArgs(productId, state));
		}
	}
}
