/*
 * StartFadeIn and StartFadeOut set a target alpha and clear both done flags. Update then moves the
 * image's alpha toward that target every frame and sets the matching done flag on arrival.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades a full-screen image to black and back, and shows the interstitial ad behind it.
/// </summary>
public class ScreenFader : MonoBehaviour {

	public Image FadeImage;
	public float FadeTime = 0.5f;

	public bool FadingInDone;
	public bool FadingOutDone;

	private bool Fading;
	private float TargetAlpha;

	public void StartFadeIn () {
		StartFade (1);
	}

	public void StartFadeOut () {
		StartFade (0);
	}

	private void StartFade (float Alpha) {
		TargetAlpha = Alpha;
		Fading = true;
		FadingInDone = false;
		FadingOutDone = false;
	}

	void Update () {
		if (!Fading) {
			return;
		}

		Color C = FadeImage.color;
		// The step is deltaTime / FadeTime. At 1/30 s frames and a FadeTime of 0.5, that is about
		// 0.067 per frame, so a full fade takes 15 frames.
		C.a = Mathf.MoveTowards (C.a, TargetAlpha, Time.deltaTime / FadeTime);
		FadeImage.color = C;
		FadeImage.enabled = C.a > 0;

		if (C.a == TargetAlpha) {
			Fading = false;
			FadingInDone = TargetAlpha == 1;
			FadingOutDone = TargetAlpha == 0;
		}
	}

	public void ShowAdvertisement () {
		vg_interstitial Interstitial = FindObjectOfType<vg_interstitial> ();
		Interstitial.StartCoroutine (Interstitial.loadbanner (0));
	}
}
