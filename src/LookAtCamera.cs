/*
 * Turns the object toward the main camera every TurnInterval + 1 frames instead of every frame.
 * Invert turns it a further 180 degrees about Y.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

	private Transform Tr;
	
	private Transform Target;

	public bool Invert;

	int TurnInterval;
	int FramesSinceTurn;

	void Start () {

		Tr = transform;
		Target = Camera.main.transform;

		// Integer Range excludes 10, so intervals run from 1 to 9, and objects turn every 2 to 10
		// frames, at staggered times.
		TurnInterval = Random.Range (1, 10);
	}

	void Update () {

		FramesSinceTurn++;

		if ( FramesSinceTurn > TurnInterval) {
			FramesSinceTurn=0;
			Tr.LookAt (Target);

			if (Invert) {
				Tr.Rotate (0, 180, 0);
			}
		}
	}
}
