using UnityEngine;

/// <summary>
/// Button animate state.
/// </summary>
public enum ButtonAnimateState {
	None,
	Forward,
	Backward
}

/// <summary>
/// Button animation state.
/// </summary>
public enum ButtonAnimationState {
	Playing,
	Paused,
	Stopped
}

/// <summary>
/// Button state.
/// </summary>
public enum ButtonState {
	Up,
	Down
}

/// <summary>
/// Button trigger.
/// </summary>
public enum ButtonTrigger {
	TouchStartInside,
	TouchMovedInside
}

/// <summary>
/// Button type.
/// </summary>
public enum ButtonType {
	OneState,
	TwoState,
	AnimatedOnce,
	Animated
}
