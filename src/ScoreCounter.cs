using UnityEngine;

/// <summary>
/// Score counter aligment.
/// </summary>
public enum ScoreCounterAligment {
	Left, // Use left aligment
	Center, // Use center aligment
	Right // Use right aligment
}

/// <summary>
/// Score counter rotation.
/// </summary>
public enum ScoreCounterRotation {
	Vertical,
	Horizontal
}

/// <summary>
/// Score counter state.
/// </summary>
public struct ScoreCounterState {
	public int currValue;
	public int nextValue;
}
