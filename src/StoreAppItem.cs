/// <summary>
/// Store app item.
/// </summary>
[System.Serializable]
public class StoreAppItem {
	public string appText;
	public string appId;
}
