/*
 * Makes an element breathe by adding a PingPong offset between 0 and 0.1 to its starting scale on
 * every axis. Time.time / 6 covers 0.1 in 0.6 seconds, so one cycle lasts 1.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseAdsScaler : MonoBehaviour {

	private Image IMG;
	private Transform TR;
	private Vector3 StartScale;
	private bool S;
	void Start () {
		TR = transform;
		IMG = GetComponent<Image>();
		StartScale = transform.localScale;
	}

	void Update () {
	
		TR.localScale = new Vector3 (Mathf.PingPong (Time.time / 6, 0.1f) + StartScale.x, Mathf.PingPong (Time.time / 6, 0.1f) + StartScale.y, Mathf.PingPong (Time.time / 6, 0.1f) + StartScale.z);
	
	}
}
