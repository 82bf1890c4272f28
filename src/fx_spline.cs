/*
 * Turns this object's child transforms, ordered by name, into a looping Catmull-Rom curve and
 * either previews it as gizmos or bakes sampled points into child objects. CreateSpline and
 * OnDrawGizmos build the same node list: one timed node per marker, a copy of the first marker
 * that closes the loop, and a phantom node at each end so every segment has neighbours for its
 * tangents. GetHermiteAtTime finds the segment for a time, and GetHermiteInternal evaluates it.
 * Once a baked container exists, the gizmos draw its stored points instead of recomputing, and
 * fx_splineMove reads the same container.
 */
using UnityEngine;
using System.Collections.Generic;

public class fx_spline : MonoBehaviour {
	
	public float 	density 	= 100f;		// max nodes
	public static readonly string
					SPLINES_BOX = "Spline Box";
	
	/// <summary>
	/// Node times and sample times both scale with this value, so for any positive value the
	/// sampled positions stay the same and only their spacing in time changes.
	/// </summary>
	private float 	duration 	= 10;		// seconds
	private bool 	autoStart 	= true;
	/// <summary>
	/// Only changes the time step: closed spreads duration over n segments including the return to
	/// the first marker, open over n-1, so 4 markers with duration 10 give 2.5 or about 3.33.
	/// </summary>
	private bool 	autoClose 	= true;		// Closed or not
	
	/// <summary>
	/// One control point with its time on the curve; easeIO goes to QuatMath.Ease for the segment
	/// starting at this node, and the copy constructor duplicates the first marker for the closing
	/// and phantom nodes.
	/// </summary>
	public class SplineNode{
		public Vector3 	point;
        public Quaternion rotation;
		public float 	time;
		public Vector2 	easeIO;
		
		public SplineNode( Vector3 p, Quaternion q, float t, Vector2 io )
		{
			point 	= p;
			rotation = q;
			time 	= t;
			easeIO 	= io;
		}
		
		public SplineNode( SplineNode o )
		{
			point 		= o.point;
			rotation 	= o.rotation;
			time 		= o.time;
			easeIO 		= o.easeIO;
		}
	}
	
	// --------------------------------------------------------------------------
	// C R E A T E   S P L I N E
	// --------------------------------------------------------------------------
	
	public void CreateSpline(){
		Transform[] markers 	= GetTransforms();
		// With fewer than two markers there is no segment, and the index 1 lookups below need a
		// second node.
		if (markers.Length < 2) return;
		
		// Each call adds another container under this object.
		GameObject ndRoot 	= new GameObject( SPLINES_BOX );
		ndRoot.transform.parent 	= transform;
		ndRoot.transform.position 	= transform.position;
		
		List<SplineNode> _nodes 	= new List<SplineNode>();
		float _dt 		= autoClose ? (duration / markers.Length) : (duration / (markers.Length - 1));
		for (int i = 0;i < markers.Length;i ++) {
			_nodes.Add( new SplineNode( markers[i].position, markers[i].rotation, _dt*i, new Vector2(0,1) ) );
		}
		
		// Closing node: a copy of the first marker one step after the last, landing at duration
		// when autoClose is set; with it off, its time falls past duration, so sampling stops at
		// the last marker.
		_nodes.Add( new SplineNode(_nodes[0]) );
		_nodes[_nodes.Count - 1].time = _dt * markers.Length;
		
		// ve points from the first marker toward the last and vs toward the second; ss and se are
		// the lengths of the first and last real segments.
		Vector3 vs = (_nodes[1].point - _nodes[0].point).normalized;
		Vector3 ve = (_nodes[_nodes.Count-2].point - _nodes[_nodes.Count-1].point).normalized;
		float ss = (_nodes[1].point - _nodes[0].point).magnitude;
		float se = (_nodes[_nodes.Count-2].point - _nodes[_nodes.Count-1].point).magnitude;
		
		// ob is the first marker's predecessor and oe the closing copy's successor. Since m1-ob
		// equals ss(vs-ve) and oe-m(n-1) equals se(vs-ve), both tangents at the seam point the
		// same way and differ only in length.
		SplineNode ob = new SplineNode(_nodes[0]);
		ob.point	= _nodes[0].point + (ve * ss);
		SplineNode oe = new SplineNode(_nodes[_nodes.Count-1]);
		oe.point 	= _nodes[0].point + (vs * se);
		// Inserting ob shifts every index by one, which is why the search below starts at 1 and
		// the closing node sits at Count-2.
		_nodes.Insert(0, ob);
		_nodes.Add( oe );
		
		
		float tAdd;
		Vector3 vAdd;
		Transform root 	= ndRoot.transform;
		GameObject nd 	= null;
		// Samples start at duration/density, not 0, so density 100 gives children x_1 to x_100 and
		// the last lands at duration.
		for (int i = 1;i <= density;i++) {
			tAdd 	= i * duration / density;
			vAdd 	= GetHermiteAtTime( _nodes , tAdd );
			nd 		= new GameObject( "x_" + i );
			nd.transform.parent 	= root;
			nd.transform.position 	= vAdd;
		}
	}
	
	// --------------------------------------------------------------------------
	// G I Z M O S
	// --------------------------------------------------------------------------
	
	public void OnDrawGizmos()
	{
		// After Create Spline
		Transform stash = transform.FindChild( SPLINES_BOX );
		if (stash != null)
		{
			// prev starts at the first child, so the first line drawn has zero length.
			Transform prev 	= stash.GetChild(0);
			foreach (Transform o in stash)
			{
				Gizmos.color = Color.cyan;
				Gizmos.DrawLine( prev.position, o.position );
				prev 		= o;
				
				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere( o.position, 0.1f );
			}
			return;
		}
		
		// Before Create Spline
		Transform[] markers 	= GetTransforms();
		if (markers.Length < 2) return;

		List<SplineNode> _nodes 	= new List<SplineNode>();
		float _dt 		= autoClose ? (duration / markers.Length) : (duration / (markers.Length - 1));
		for (int i = 0;i < markers.Length;i ++) {
			_nodes.Add( new SplineNode( markers[i].position, markers[i].rotation, _dt*i, new Vector2(0,1) ) );
		}
		
		_nodes.Add( new SplineNode(_nodes[0]) );
		_nodes[_nodes.Count - 1].time = _dt * (markers.Length);
		
		Vector3 vs = (_nodes[1].point - _nodes[0].point).normalized;
		Vector3 ve = (_nodes[_nodes.Count-2].point - _nodes[_nodes.Count-1].point).normalized;
		float ss = (_nodes[1].point - _nodes[0].point).magnitude;
		float se = (_nodes[_nodes.Count-2].point - _nodes[_nodes.Count-1].point).magnitude;
		
		SplineNode ob = new SplineNode(_nodes[0]);
		ob.point	= _nodes[0].point + (ve * ss);
		SplineNode oe = new SplineNode(_nodes[_nodes.Count-1]);
		oe.point 	= _nodes[0].point + (vs * se);
		_nodes.Insert(0, ob);
		_nodes.Add( oe );
		

		// draw hermite
		float tAdd;
		Vector3 vAdd;
		// The polyline begins at the first marker, standing in for the time-0 sample the loop
		// skips; each sphere marks a line's start, so the final sample gets none.
		Vector3 lastPoint 	= markers[0].position;
		for (int i = 1;i <= density;i++) {
			tAdd 	= i * duration / density;
			vAdd 	= GetHermiteAtTime( _nodes , tAdd );
			
			Gizmos.color = Color.red;
			Gizmos.DrawLine( lastPoint, vAdd );
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere( lastPoint, 0.04f );
			lastPoint 	= vAdd;
		}
		
		// draw indicates
		Gizmos.color = Color.blue;
		foreach (Transform o in markers) {
			Gizmos.DrawSphere( o.position, 0.07f );
		}
		
		// Red rays mark the object's origin along the world axes.
		Gizmos.color = Color.red;
		Gizmos.DrawRay( transform.position, Vector3.up );
		Gizmos.DrawRay( transform.position, Vector3.right );
		Gizmos.DrawRay( transform.position, Vector3.forward );
	}
	
	
	// --------------------------------------------------------------------------
	// H E R M I T E   /   C A T M U L L
	// --------------------------------------------------------------------------
	
	public static Vector3 GetHermiteAtTime( List<SplineNode> nodes , float timeParam)
	{
		// Times at or past the closing node return its point, the first marker again.
		if (timeParam >= nodes[nodes.Count - 2].time) return nodes[nodes.Count - 2].point;
		
		// Finds the first node later than timeParam; the segment starts one node earlier. Node 1
		// has time 0, so a non-negative time never stops at 1 and a node stays free for P0; if no
		// node is later, the search ends at Count-2.
		int firstIndex = 1;
		for (firstIndex = 1; firstIndex < nodes.Count - 2; firstIndex++)
		{
			if (nodes[firstIndex].time > timeParam) break;
		}
		
		
		// Local parameter: with step 2.5, time 6 lies between nodes at 5 and 7.5 and gives 0.4.
		float t = (timeParam - nodes[firstIndex - 1].time)	/ (nodes[firstIndex].time - nodes[firstIndex - 1].time);
		int a = firstIndex - 1;
		
		t = QuatMath.Ease(t, nodes[a].easeIO.x, nodes[a].easeIO.y);
		return GetHermiteInternal (nodes, firstIndex-1, t);
	}
	
    /// <summary>
    /// Evaluates the segment from nodes[firstPointIndex] to the next node, using one neighbour on
    /// each side, so firstPointIndex must be between 1 and Count-3.
    /// </summary>
    public static Vector3 GetHermiteInternal( List<SplineNode> nodes, int firstPointIndex, float t )
    {
        float t2 = t * t;
        float t3 = t2 * t;
		
        Vector3 P0 = nodes[firstPointIndex - 1].point;
        Vector3 P1 = nodes[firstPointIndex].point;
        Vector3 P2 = nodes[firstPointIndex + 1].point;
        Vector3 P3 = nodes[firstPointIndex + 2].point;
		
        // Each tangent is half the chord between the segment's neighbours.
        float tension = 0.5f;
        Vector3 T1 = tension * (P2 - P0);
        Vector3 T2 = tension * (P3 - P1);

        // Cubic Hermite basis: at t=0 only Blend1 is 1, giving P1; at t=1 only Blend2 is 1, giving
        // P2.
        float Blend1 = 2 * t3 - 3 * t2 + 1;
        float Blend2 = -2 * t3 + 3 * t2;
        float Blend3 = t3 - 2 * t2 + t;
        float Blend4 = t3 - t2;

        return Blend1 * P1 + Blend2 * P2 + Blend3 * T1 + Blend4 * T2;
    }
	
	// --------------------------------------------------------------------------
	
	Transform[] GetTransforms()
	{
		// Markers are the direct children apart from any container named SPLINES_BOX, sorted with
		// string.CompareTo, so p1, p10, p2 come out in that order rather than numerically.
		List<Transform> nodes = new List<Transform>();
		Transform pnTf = transform;
		Transform tg = null;
		int ss = pnTf.GetChildCount();
		for (int i = 0; i < ss; i++) {
			tg = pnTf.GetChild(i);
			if (tg.name == SPLINES_BOX) continue;
			nodes.Add( tg );
		}
		nodes.Sort( delegate(Transform a, Transform b) {
			return a.name.CompareTo(b.name);
		});
		return nodes.ToArray();
	}
}
