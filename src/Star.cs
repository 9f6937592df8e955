using UnityEngine;

/// <summary>
/// Star.
/// </summary>
public class Star : MonoBehaviour {
	Vector3 angle;
	public float speed;
	
	void Awake() {
		angle = transform.localEulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		angle.z += Time.deltaTime * speed;
		transform.localEulerAngles = angle;
	}
}
