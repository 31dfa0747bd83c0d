/*
 * Hides this object's mesh when it wakes, while the object and its other components stay active.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour {

	void Awake () {
		GetComponent<MeshRenderer> ().enabled = false;
	}

}
