/*
 * Drives its object from input every frame: the Vertical axis moves it along its local forward at
 * moveSpeed, and the Horizontal axis turns it about the up axis at rotationSpeed, both scaled per
 * second.
 */
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Shooting.GameSave;

public class Player : MonoBehaviour {

	public float moveSpeed = 20f;
	public float rotationSpeed = 30f;

	void Start () {
				
	}
	
	// Update is called once per frame
	void Update () {
		transform.Translate (Vector3.forward * moveSpeed * Input.GetAxis ("Vertical") * Time.deltaTime);
		transform.Rotate (Vector3.up * rotationSpeed * Input.GetAxis ("Horizontal") * Time.deltaTime);
	}
}
