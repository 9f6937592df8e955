using UnityEngine;

/// <summary>
/// Digital clock type.
/// </summary>
public enum DigitalClockType {
	SS,
	SS_QQ,
	HH_MM,
	HH_MM_SS,
	MM_SS,
	MM_SS_QQ
}

/// <summary>
/// Clock number state.
/// </summary>
public struct ClockNumberState {
	public int currValue;
	public int nextValue;
}

/// <summary>
/// Clock rotation.
/// </summary>
public enum ClockRotation {
	Vertical,
	Horizontal
}
