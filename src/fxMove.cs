/*
 * Moves the third child's rigidbody back and forth between the local positions of the first two
 * children, optionally eased, pausing stopTime at each end. An offsetTime delay runs once before
 * motion begins, and the endpoints are reread on every physics step, so they may themselves move.
 */
using UnityEngine;

public class fxMove : MonoBehaviour {
    public float timeToMove = 1f;
    public float offsetTime;
    public float stopTime;
    public bool isLinearMove = false;

    //--------------------------------
    Vector3 startTr;
    Vector3 stopTr;
    float timer = 0f;
    float currStopTime = 0f;
    float r;
    Vector3 cellStop = Vector3.zero;

    public void OnDrawGizmos() {

        if (transform.childCount < 2) {
            return;
        }
        Transform t1 = transform.GetChild(0);
        Transform t2 = transform.GetChild(1);


        Gizmos.color = Color.white;
        Gizmos.DrawSphere(t1.position, 0.1f);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(t2.position, 0.1f);
    }

    //--------------------------------	
    public void Start() {
        timer = 0f;
    }

    //--------------------------------
    public void FixedUpdate() {
        if (offsetTime > 0f) {
            offsetTime -= Time.deltaTime;
            return;
        }

        if (currStopTime > 0f) {
            currStopTime -= Time.deltaTime;
            return;
        }

        // timeToMove acts as a rate, so one leg takes 1 / timeToMove seconds; the timer does not
        // advance during pauses, so motion resumes where it stopped.
        timer += Time.deltaTime;

        ///---------------------------
        startTr = transform.GetChild(0).localPosition;
        stopTr = transform.GetChild(1).localPosition;


        if (!isLinearMove) {
            // The eased curve is (1 - cos(πp)) / 2: p of 0, 0.5 and 1 gives r of 0, 0.5 and 1.
            r = 1 - Mathf.Sin(Mathf.PI  * Mathf.PingPong(timer * timeToMove, 1f) + Mathf.PI * 0.5f);
            r *= 0.5f;
        } else {
            r = Mathf.PingPong(timer * timeToMove, 1f);
        }
        

        transform.GetChild(2).rigidbody.MovePosition(transform.TransformPoint(Vector3.Lerp(startTr, stopTr, r)));



        // cellStop remembers the last end paused at, so each arrival within 0.5 units pauses once
        // instead of on every frame near the end.
        if ((startTr - transform.GetChild(2).localPosition).magnitude < 0.5f
            && !((cellStop - startTr).magnitude < 0.5f))
        {
            currStopTime = stopTime;
            cellStop = startTr;
        } else if ((stopTr - transform.GetChild(2).localPosition).magnitude < 0.5f)
        {
            if ((cellStop - stopTr).magnitude < 0.5f)
                return;

            currStopTime = stopTime;
            cellStop = stopTr;
        }

    }
}
