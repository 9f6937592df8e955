using UnityEngine;

/// <summary>
/// Listener of progress bars.
/// </summary>
public abstract class ProgressBarListener : MonoBehaviour {
	public abstract void ValueSetup(string barId, out float value);
	public abstract void ValueChanged(string barId, float value);
}
