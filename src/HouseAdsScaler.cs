using UnityEngine;
using UnityEngine.UI;

public class HouseAdsScaler : MonoBehaviour {

	private Image IMG;
	private Transform TR;
	private Vector3 ls;
	private bool S;
	void Start () {
		TR = transform;
		IMG = GetComponent<Image>();
		ls = transform.localScale;
	}

	void Update () {
	
		// Each axis rises 0.1 above its starting value and back, over 0.6 s each way.
		TR.localScale = new Vector3 (Mathf.PingPong (Time.time / 6, 0.1f) + ls.x, Mathf.PingPong (Time.time / 6, 0.1f) + ls.y, Mathf.PingPong (Time.time / 6, 0.1f) + ls.z);
	
	}
}
