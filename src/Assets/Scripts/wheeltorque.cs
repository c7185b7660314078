using UnityEngine;

public class wheeltorque : MonoBehaviour {
	
	public WheelCollider C;

	// Update is called once per frame
	void Update () {
		// Pins the object to its parent's origin every frame.
		transform.localPosition = Vector3.zero;
		C.motorTorque = 1;
	}
}
