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

/// <summary>
/// Listener of a screen's buttons, on the object named "ButtonListener".
/// The phone's back key comes as the target "escape".
/// </summary>
public abstract class ButtonListener : MonoBehaviour {
	public abstract void ButtonInitialize(Button button);
	public abstract void ButtonSelected(string target, int value);
	
	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			ButtonSelected("escape", 0);
		}
	}
}
