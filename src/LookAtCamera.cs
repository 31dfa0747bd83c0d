using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	private Transform Tr;
	
	private Transform Target;

	public bool Invert;

	int num;
	int num2;

	void Start () {

		Tr = transform;
		Target = Camera.main.transform;

		// Each instance turns toward the camera only every 2 to 10 frames, which spreads the work
		// over frames.
		num = Random.Range (1, 10);
	}

	void Update () {

		num2++;

		if ( num2 > num) {
			num2=0;
			Tr.LookAt (Target);

			if (Invert) {
				// Invert flips the object by 180 degrees so its front faces the camera rather than
				// its back.
				Tr.Rotate (0, 180, 0);
			}
		}
	}
}
