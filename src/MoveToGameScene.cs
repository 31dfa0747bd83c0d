/*
 * Waits three seconds, fades the screen in through ScreenFader and, once it is dark, loads the
 * scene at build index 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MoveToGameScene : MonoBehaviour {

	void Start () {
		StartCoroutine (go ());
	}
	
	IEnumerator go () {

		yield return new WaitForSeconds (3);
		
		ScreenFader Sf = FindObjectOfType<ScreenFader>();
		Sf.StartFadeIn ();

		while (!Sf.FadingInDone) {
			yield return null;
		}

		SceneManager.LoadScene (1);
	}
}
