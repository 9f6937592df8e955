using UnityEngine;

/// <summary>
/// Menu mover state.
/// </summary>
public enum MenuMoverState {
	Stopped,
	Show,
	Hide
}
