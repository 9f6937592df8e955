/*
 * Moves the candy up at speed units per second, spins it at angleSpeed degrees per second and
 * keeps its shadow 0.1 units below. A trigger contact scores a point and replaces the candy with
 * two effects.
 */
using UnityEngine;

/// <summary>
/// Candy.
/// </summary>
public class Candy : MonoBehaviour {
	private Vector3 position;
	private Vector3 angle;
	public float speed;
	public float angleSpeed;
	
	public GameObject miracle1;
	public GameObject miracle2;
	public GameObject shadow;
	
	void Awake() {
		position = transform.position;
		angle = transform.localEulerAngles;
	}
	
	// Update is called once per frame
	void Update () {
		angle.z += Time.deltaTime * angleSpeed;
		transform.localEulerAngles = angle;
		position.y += Time.deltaTime * speed;
		transform.position = position;
		Vector3 sPos = position;
		sPos.y -= 0.1f;
		shadow.transform.position = sPos;
		
		// Crossing y 6 sets the shared end flag, which also stops later contacts from scoring.
		if(position.y > 6.0f) {
			GameController.isGameEnd = true;
		}
	}
	
	void OnTriggerEnter2D(Collider2D collider) {
		if(GameController.isGameEnd) {
			return;
		}
		
		//Increase point
		GameController.points++;
		
		//Animate Star
		Instantiate(miracle1, transform.position, Quaternion.identity);
		Instantiate(miracle2, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
