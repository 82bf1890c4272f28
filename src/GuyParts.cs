/*
 * Drives the debris left after the guy is destroyed. After 0.25 seconds it spawns the
 * explode-parts prefab and blasts each child outward from positionOfExplodeParts; after 2 seconds
 * it fades out the game.
 */
using UnityEngine;

public class GuyParts : MonoBehaviour {
	public Vector3 positionOfExplodeParts;
	public GameObject explodeParts;
	
	public void Start () {
		Invoke("ShowFadeOut", 2);
		Invoke("ExplodeParts", 0.25f);
	}
	
	void ExplodeParts() {
		GameObject body = Instantiate(explodeParts, transform.position, transform.rotation) as GameObject;
		body.SetActive(true);
		
		Transform t = body.transform;
		
		Rigidbody partBody = null;

		// Unparenting a child lowers the child count, so index 0 is always the next part.
		while(t.GetChildCount() > 0) {
			Transform part = t.GetChild(0);
			partBody = part.rigidbody;
			partBody.isKinematic = false;
			partBody.AddExplosionForce(2000 * Random.Range(0.9f, 1.2f), positionOfExplodeParts,1.5f);
			part.parent = null;
		}
		
	}

	
	void ShowFadeOut() {
		ShowFadeOutGame();
	}
	
	public static void ShowFadeOutGame()
	{
		GameObject.FindWithTag(Tags.guy_config).GetComponent<GuyConfigGUI>().nextLevelName = Application.loadedLevelName;
		GameObject.FindWithTag(Tags.fade).SendMessage("FadeOut");
	}
}
