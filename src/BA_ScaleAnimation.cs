/*
 * Plays a one-off pulse on a UI element: it grows past its starting scale and shrinks back, then
 * stops. Start records the scale and disables the component. Animate re-enables it, and Update
 * turns it off again at the end of each pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class BA_ScaleAnimation : MonoBehaviour {

	private Image IMG;
	private Transform Tr;
	private Vector3 StartScale;
	private bool Bigger = true;

	void Start () {
		Tr = transform;
		StartScale = transform.localScale;
		IMG = GetComponent<Image> ();

		enabled = false;
	}

	public void Animate () {
		enabled = true;
	}

	void Update () {

		// Each axis grows by deltaTime per frame. At 60 fps that is about 0.017, so the 0.1 rise
		// takes about six frames.
		if (Bigger) {
				
			Tr.localScale = new Vector3 (Tr.localScale.x + Time.deltaTime,
			                             Tr.localScale.y + Time.deltaTime,
			                             Tr.localScale.z + Time.deltaTime);
				
			if (Tr.localScale.x > StartScale.x + 0.1f) {
				Bigger = false;
			}
		} else {
				
			Tr.localScale = new Vector3 (Tr.localScale.x - Time.deltaTime,
			                             Tr.localScale.y - Time.deltaTime,
			                             Tr.localScale.z - Time.deltaTime);
				
			// It stops at the first frame at or below the start, so it can end slightly smaller.
			// Bigger is reset so the next Animate begins by growing.
			if (Tr.localScale.x <= StartScale.x) {
				Bigger = true;
				enabled = false;
			}
		}
	}
}
