/// <summary>
/// Game store.
/// </summary>
public enum GameRateBoxStore {
	GooglePlay = 0,
	Amazon = 1,
	Samsung = 2,
	SlideMe = 3,
	AppStore = 8,
	WP8Store = 9,
	WindowsStore = 10,
}
