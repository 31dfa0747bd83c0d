/*
 * Renders one picture per child building of BA into a render texture picked by the building's type
 * and ID. Start loads the current building and hides the overlay and empty lot before any shot is
 * taken. It then starts a coroutine that walks BA.ChildBuildings in order. Each building with a
 * nonzero ID is shown on its own, shrunk until its mesh fits the camera view, rendered into its
 * texture and hidden again. When the list is done, the camera object is switched off.
 */
using UnityEngine;
using System.Collections;

public class BA_RenderBuildings : MonoBehaviour {

	public Camera RenderCam;
	public RenderTexture[] Urban_RT;
	public RenderTexture[] Industrial_RT;
	public RenderTexture[] Factory_RT;
	public RenderTexture[] Stadium_RT;
	public GameObject BuildingOverlay;
	public GameObject EmptyLot;

	public BA_BuildingArea BA;

	void Start () {

		// ChildBuildings is read by the coroutine only after this load has run.
		BA.LoadCurrentBuilding ();

		BuildingOverlay.SetActive (false);
		EmptyLot.SetActive (false);

		StartCoroutine (RenderImages (  ));
	}

	IEnumerator RenderImages () {
	
		int i = 0;
		// Each building that gets rendered costs one frame, so a list with five nonzero IDs
		// finishes after five frames.
		while (i < BA.ChildBuildings.Length) {

			RenderCam.Render ();
			// ID 0 is skipped and its active state is left alone. Any other ID n writes into slot
			// n - 1; for example, ID 3 goes to index 2 of its type's array. Each array therefore
			// needs at least as many entries as the highest ID of that type.
			if (BA.ChildBuildings[i].BuildingID != 0) {

				// The four type checks are separate ifs, but a building has a single type, so at
				// most one block runs for it.
				if (BA.ChildBuildings[i].BuildingType == BA_BuildingArea.BuildingTypes.Urban) {

					BA.ChildBuildings[i].gameObject.SetActive(true);

					// Shrinks the building by 0.025 per axis until every mesh vertex is inside the
					// camera frustum, all in one frame, e.g. from scale 1 it takes 8 steps to
					// reach 0.8. It stops before the scale would pass zero, as no scale fits a
					// building whose pivot is out of sight.
					while (!IsInFrustum (RenderCam, BA.ChildBuildings[i].gameObject) && BA.ChildBuildings[i].transform.localScale.x > 0.025f) {

						BA.ChildBuildings[i].transform.localScale = new Vector3 (BA.ChildBuildings[i].transform.localScale.x -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.y -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.z -0.025f);
					}

					// Camera.Render draws into the assigned texture at once. The yield only lets a
					// frame pass before the target is cleared, which keeps later renders off this
					// texture.
					RenderCam.targetTexture = Urban_RT[BA.ChildBuildings[i].BuildingID -1];
					RenderCam.Render ();
					yield return null;
					RenderCam.targetTexture = null;

					// The building is hidden again but keeps whatever smaller scale the loop gave
					// it.
					BA.ChildBuildings[i].gameObject.SetActive(false);
				}

				if (BA.ChildBuildings[i].BuildingType == BA_BuildingArea.BuildingTypes.Industrial) {
					
					BA.ChildBuildings[i].gameObject.SetActive(true);
					
					// Same shrink-to-fit step as the urban block, in 0.025 steps.
					while (!IsInFrustum (RenderCam, BA.ChildBuildings[i].gameObject) && BA.ChildBuildings[i].transform.localScale.x > 0.025f) {
						
						BA.ChildBuildings[i].transform.localScale = new Vector3 (BA.ChildBuildings[i].transform.localScale.x -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.y -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.z -0.025f);
					}
					
					RenderCam.targetTexture = Industrial_RT[BA.ChildBuildings[i].BuildingID -1];
					RenderCam.Render ();
					yield return null;
					RenderCam.targetTexture = null;
					
					BA.ChildBuildings[i].gameObject.SetActive(false);
				}

				if (BA.ChildBuildings[i].BuildingType == BA_BuildingArea.BuildingTypes.Factory) {
					
					BA.ChildBuildings[i].gameObject.SetActive(true);
					
					while (!IsInFrustum (RenderCam, BA.ChildBuildings[i].gameObject) && BA.ChildBuildings[i].transform.localScale.x > 0.025f) {
						
						BA.ChildBuildings[i].transform.localScale = new Vector3 (BA.ChildBuildings[i].transform.localScale.x -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.y -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.z -0.025f);
					}
					
					RenderCam.targetTexture = Factory_RT[BA.ChildBuildings[i].BuildingID -1];
					RenderCam.Render ();
					yield return null;
					RenderCam.targetTexture = null;
					
					BA.ChildBuildings[i].gameObject.SetActive(false);
				}

				if (BA.ChildBuildings[i].BuildingType == BA_BuildingArea.BuildingTypes.Stadium) {
					
					BA.ChildBuildings[i].gameObject.SetActive(true);
					
					while (!IsInFrustum (RenderCam, BA.ChildBuildings[i].gameObject) && BA.ChildBuildings[i].transform.localScale.x > 0.025f) {
						
						BA.ChildBuildings[i].transform.localScale = new Vector3 (BA.ChildBuildings[i].transform.localScale.x -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.y -0.025f,
						                                                         BA.ChildBuildings[i].transform.localScale.z -0.025f);
					}
					
					RenderCam.targetTexture = Stadium_RT[BA.ChildBuildings[i].BuildingID -1];
					RenderCam.Render ();
					yield return null;
					RenderCam.targetTexture = null;
					
					BA.ChildBuildings[i].gameObject.SetActive(false);
				}
			
			}


			i+=1;
		}

		RenderCam.gameObject.SetActive (false);
	}

	/// <summary>
	/// Returns true only if every vertex of the object's own MeshFilter mesh, moved into world
	/// space, lies on the inner side of all six frustum planes. It stops at the first vertex with a
	/// negative distance. Meshes on child objects are not checked, and the object must carry a
	/// MeshFilter.
	/// </summary>
	private bool IsInFrustum (Camera cam, GameObject GO) {

		foreach(Plane p in GeometryUtility.CalculateFrustumPlanes(cam)){
			foreach (Vector3 v in GO.GetComponent<MeshFilter>().mesh.vertices) {
				if (p.GetDistanceToPoint (GO.transform.TransformPoint (v)) < 0) {
					return false;
				}
			}
		}
		return true;
	}

}
