using UnityEngine;

/// <summary>
/// Screen button: hands itself to the screen's listener and reports touches to it.
/// </summary>
public class Button : MonoBehaviour {
	public string Target;
	public int Value;
	
	private ButtonListener listener;
	
	void Start() {
		listener = GameObject.Find("ButtonListener").GetComponent<ButtonListener>();
		listener.ButtonInitialize(this);
	}
	
	void OnMouseDown() {
		listener.ButtonSelected(Target, Value);
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
}
