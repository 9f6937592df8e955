using UnityEngine;

/// <summary>
/// Progress bar: takes its start value from its listener and reports each move to it.
/// </summary>
public class ProgressBar : MonoBehaviour {
	public string BarId;
	public ProgressBarListener listener;
	
	public float Value { get; private set; }
	
	void Start() {
		float value;
		listener.ValueSetup(BarId, out value);
		Value = value;
	}
	
	public void Move(float value) {
		Value = value;
		listener.ValueChanged(BarId, value);
	}
}
