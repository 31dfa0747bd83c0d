/*
 * Awake puts this object in the static Instance, so Instance holds the last SoundManager to wake,
 * and caches the AudioSource on the same object. Each method plays its clip with PlayOneShot.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sound effects through the AudioSource on the same object.
/// </summary>
public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;

	public AudioClip Build;
	public AudioClip Upgrade;
	public AudioClip Claim;
	public AudioClip Click;
	public AudioClip GameOver;
	public AudioClip Finish;

	private AudioSource Source;

	void Awake () {
		Instance = this;
		Source = GetComponent<AudioSource> ();
	}

	public void BuildSound () {
		Source.PlayOneShot (Build);
	}

	public void UpgradeSound () {
		Source.PlayOneShot (Upgrade);
	}

	public void ClaimSound () {
		Source.PlayOneShot (Claim);
	}

	public void ClickSound () {
		Source.PlayOneShot (Click);
	}

	public void GameOverSound () {
		Source.PlayOneShot (GameOver);
	}

	public void FinishSound () {
		Source.PlayOneShot (Finish);
	}
}
