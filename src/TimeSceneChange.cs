/*
 * Waits timeToChange seconds after the scene starts, then loads the scene named levelName.
 */
using System.Collections;

using UnityEngine;

public class TimeSceneChange : MonoBehaviour {
    [SerializeField]
    public string levelName = string.Empty;

    [SerializeField]
    public float timeToChange = 2f;


    private void Start() {
        StartCoroutine(GotoScene());
    }

    private IEnumerator GotoScene() {
        // The delay is read once, when the coroutine starts.
        yield return new WaitForSeconds(timeToChange);
        Application.LoadLevel(levelName);
    }
}
