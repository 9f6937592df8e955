using UnityEngine;

/// <summary>
/// Pause box state.
/// </summary>
public enum PauseBoxState {
	Stopped,
	Show,
	Hide
}
