/*
 * Flies a coin in two legs. The first leg moves it toward Target at 8 units per second. Within 0.1
 * of Target it switches to Target2 and stops its ObjectRotater spin. The second leg moves it and
 * turns it toward Target2's angles. On arrival it resets GameManager's tutorial counter, advances
 * the tutorial, turns the spin back on and deactivates itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour {

	public Transform Target;
	public Transform Target2;

	private Transform Tr;
	
	public bool ToFinalTarget;
	public int CoinValueInCents = 1;
	
	private GameManager GM;
	
	void Start () {
		// The GameManager is looked up once, so one must be in the scene when the coin starts.
		GM = FindObjectOfType<GameManager> ();
		Tr = transform;
	}
	
	
	void Update () {
		
		if (ToFinalTarget == true) {
			
			
			Tr.position = Vector3.MoveTowards(Tr.position, Target2.position, 8 * Time.deltaTime);
			
			// Each Euler angle heads for the nearest turn of the target's, so an angle near 0 going
			// to one near 360 takes the short way.
			Vector3 Angles = Tr.eulerAngles, Goal = Target2.eulerAngles;
			Vector3 ToTarget = new Vector3(Mathf.DeltaAngle(Angles.x, Goal.x), Mathf.DeltaAngle(Angles.y, Goal.y), Mathf.DeltaAngle(Angles.z, Goal.z));
			// Turns at most 10 degrees per second in total across the three angles.
			Tr.eulerAngles =Vector3.MoveTowards(Angles, Angles + ToTarget, 10 * Time.deltaTime);
			
			if (Vector3.Distance(Tr.position, Target2.position) < 0.1f) {
				GM.tutorialint = 0;
				GM.NextTutorial();
				GetComponent<ObjectRotater>().enabled = true;
				ToFinalTarget = false;
				// ToFinalTarget is cleared before deactivation, so a reactivated coin starts again
				// with the first leg.
				gameObject.SetActive(false);
			}
		} else {
			
			Tr.position = Vector3.MoveTowards(Tr.position, Target.position, 8 * Time.deltaTime);
			
			
			if (Vector3.Distance(Tr.position, Target.position) < 0.1f) {
				ToFinalTarget  = true;
				GetComponent<ObjectRotater>().enabled = false;
			}
		}
	}
}
