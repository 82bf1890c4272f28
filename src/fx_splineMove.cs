/*
 * Moves a rigidbody through the points baked by fx_spline.CreateSpline, heading for one waypoint
 * at a time at timeRun units per second. Start copies the positions out of the container, so the
 * spline must be baked first; FixedUpdate steps toward the current waypoint and picks the next by
 * moveType.
 */
using UnityEngine;

public class fx_splineMove : MonoBehaviour {
	
	public fx_spline fxSpline;
	public float timeRun;
	public float offsetTime;
	public MoveType moveType;
	public bool rotateToPath = true;

	private Vector3[] paths;
	private Transform splineBox;
	private int indexA 			= 0;
	private int directionCount 	= 1;
	private Transform tme;
	private Rigidbody rme;

	public enum MoveType
	{
		close, 
		open, 
		pingPong
	}
	
	// Use this for initialization
	public void Start () {
        splineBox = fxSpline.transform.FindChild(fx_spline.SPLINES_BOX);
        paths = new Vector3[splineBox.GetChildCount()];
        for (int i = 0, s = paths.Length; i < s; i++)
        {
            paths[i] = splineBox.GetChild(i).position;
        }

        indexA 			= 0;
		tme = transform;
		rme = rigidbody;
		tme.position 	= paths[0];
	}
	
	public void FixedUpdate () {
		if (offsetTime > 0)
		{
			// Delays the start by offsetTime seconds, counted down in fixed steps.
			offsetTime -= Time.deltaTime;
			return;
		}

        Vector3 err = paths[indexA] - tme.position;
		
		float lenerr = err.magnitude;
		// A waypoint counts as reached within 0.05 units; the last step toward it lands on it.
		if (lenerr < .05f)
		{
			if (moveType == MoveType.pingPong)
			{
				// Bounces at the ends: with 5 points, passing index 4 turns back to 3, and passing
				// 0 turns to 1.
				indexA += directionCount;
				
				if (indexA >= paths.Length)
				{
					directionCount = -1;
					indexA = paths.Length - 2;
				}
				else if (indexA < 0)
				{
					directionCount = 1;
					indexA = 1;
				}
				return;
			}
			else
			{
				indexA ++;
				indexA %= paths.Length;
				
				// Open mode jumps back to the start instead of travelling the closing gap, turning
				// the body's right axis toward the second point.
				if (indexA == 0 && moveType == MoveType.open)
				{
					tme.position = paths[0];
					rme.rotation = Quaternion.FromToRotation( Vector3.right, paths[(indexA + 1) % paths.Length] - tme.position );
					return;
				}
			}
		}
        // The step is capped at the remaining distance so the body never overshoots; on a step
        // that advances the index, err still points at the waypoint just reached.
        rme.MovePosition(rme.position + (err.normalized * Mathf.Min(timeRun * Time.deltaTime, lenerr)));
	}
}
