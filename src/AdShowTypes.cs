using UnityEngine;
using System;

/// <summary>
/// Ad show banner location.
/// </summary>
[System.SerializableAttribute]
public enum AdShowBannerLocation {
	TopLeft,
	TopCenter,
	TopRight,
	BottomLeft,
	BottomCenter,
	BottomRight
};

/// <summary>
/// Ad show banner size.
/// </summary>
[System.SerializableAttribute]
public enum AdShowBannerSize {
	Banner, // 320x50
	SmartBanner, // Dynamic size banner
	TabletRect, // 300x250
	TabletBanner, // 468x60
	TabletLeaderboard // 728x90
}

/// <summary>
/// Ad show chartboost location.
/// </summary>
public enum AdShowChartboostLocation {
	Default,
	Startup,
	HomeScreen,
	MainMenu,
	GameScreen,
	Achievements,
	Quests,
	Pause,
	LevelStart,
	LevelComplete,
	TurnComplete,
	IAPStore,
	ItemStore,
	GameOver,
	Leaderboard,
	Settings,
	Quit
}

/// <summary>
/// Ad show connection.
/// </summary>
[System.SerializableAttribute]
public enum AdShowConnection {
	None = 0,
	Mobile2G = 1,
	Mobile3G = 2,
	Mobile4G = 3,
	Wifi = 4,
	Any = 5
}

/// <summary>
/// Ad show content type.
/// </summary>
[System.SerializableAttribute]
public enum AdShowContentType {
	None,
	Banner,
	Interstitial,
	Video,
	Popup,
	Wall,
	Link
}

/// <summary>
/// Ad show interval type.
/// </summary>
[System.SerializableAttribute]
public enum AdShowIntervalType {
	Timer,
	Counter
};

/// <summary>
/// Ad show placement type.
/// </summary>
[System.SerializableAttribute]
public enum AdShowPlacementType {
	Banner,
	Popup
};

/// <summary>
/// Ad show platform.
/// </summary>
public enum AdShowPlatform {
	Unknown,
	Phone,
	Tablet,
	Computer
}

/// <summary>
/// Ad show priority type.
/// </summary>
[System.SerializableAttribute]
public enum AdShowPriorityType {
	Priority,
	Percentage
};

/// <summary>
/// Ad show region.
/// </summary>
[System.SerializableAttribute]
[Flags]
public enum AdShowRegion {
	Unknown = 0x00,
	Africa = 0x01,
	Asia = 0x02,
	Australia = 0x04,
	Europe = 0x08,
	NorthAmerica = 0x10,
	SouthAmerica = 0x20,
	All = 0x3F
}

public delegate void AdShowContentClicked(object sender, AdShowContentType type, string contentName);
public delegate void AdShowContentClosed(object sender, AdShowContentType type, string contentName);
public delegate void AdShowContentDismiss(object sender, AdShowContentType type, string contentName);
public delegate void AdShowContentFailed(object sender, AdShowContentType type, string contentName);
public delegate void AdShowContentPresented(object sender, AdShowContentType type, string contentName);
public delegate void AdShowContentReceived(object sender, AdShowContentType type, string contentName);
public delegate void AdShowContentRequested(object sender, AdShowContentType type, string contentName);
public delegate void AdShowContentRewarded(object sender, AdShowContentType type, string contentName, int reward);
