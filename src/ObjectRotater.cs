/*
 * Spins the object at Speed degrees per second about each flagged local axis, applied as separate
 * rotations in Y, X and Z order. With DeactivateOnStart set, Start disables the component, and it
 * stays idle until another script enables it, as Coin does.
 */
using UnityEngine;

public class ObjectRotater : MonoBehaviour {

	public bool Xaxis;
	public bool Yaxis = true;
	public bool Zaxis;
	
	public float Speed = 350;

	private Transform Tr;

	public bool DeactivateOnStart = true;
	
	void Start () {
		Tr = transform;

		if (DeactivateOnStart) {
			enabled = false;
		}
	}

	
	void Update () {
		if (Yaxis) {
			Tr.Rotate (0, Speed * Time.deltaTime, 0);
		}

		if (Xaxis) {
			Tr.Rotate (Speed * Time.deltaTime, 0, 0);
		}

		if (Zaxis) {
			Tr.Rotate (0, 0, Speed * Time.deltaTime);
		}
	}
}
