/*
 * For each child with a BoxCollider, draws the collider box as a translucent gizmo in the editor
 * and, at Start, gives the child a flat quad mesh on the box's positive-z face, rendered with mat.
 * Both paths first make the collider size positive on every axis, so negative sizes set in the
 * editor are overwritten on the collider itself.
 */
using UnityEngine;

public class Fx_ColliView2 : MonoBehaviour
{
	public Material mat; // Инициализация в редакторе
	public Color colorAny = new Color(0.1f, 1.0f, 0.0f, 0.2f);

	void OnDrawGizmos()
	{
		BoxCollider bc = null;
		
		foreach(Transform child in transform)
		{	
			bc = child.GetComponent<BoxCollider>();
			if(bc == null) continue;
			
			// Эквивалент - bc.size = new Vector3(Mathf.Abs(bc.size.x), Mathf.Abs(bc.size.y), Mathf.Abs(bc.size.z));
			Vector3 tmpSize = bc.size;
			tmpSize.x = Mathf.Abs(tmpSize.x);
			tmpSize.y = Mathf.Abs(tmpSize.y);
			tmpSize.z = Mathf.Abs(tmpSize.z);
			bc.size = tmpSize;
			
			Gizmos.color = colorAny;
			Gizmos.matrix = child.localToWorldMatrix;
			// Gizmos.matrix is the child's local-to-world matrix, so the cube is drawn in the
			// child's own space, rotated and scaled with it.
			Gizmos.DrawCube(Vector3.zero + bc.center, bc.size);
		}
	}
	
	void Start()
	{	
		foreach(Transform child in transform)
		{		
			// ребенок имеющий меш и рендер
			MeshFilter mf = child.gameObject.GetComponent<MeshFilter>();
			if(mf == null) mf = child.gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
			
			MeshRenderer mr = child.gameObject.GetComponent<MeshRenderer>();
			if(mr == null) mr = child.gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
			
			mr.material = mat;
			Mesh meshLocal = new Mesh();
			meshLocal.Clear();
			
			BoxCollider bc = child.GetComponent<BoxCollider>();
			// Эквивалент - bc.size = new Vector3(Mathf.Abs(bc.size.x), Mathf.Abs(bc.size.y), Mathf.Abs(bc.size.z));
			Vector3 tmpSize = bc.size;
			tmpSize.x = Mathf.Abs(tmpSize.x);
			tmpSize.y = Mathf.Abs(tmpSize.y);
			tmpSize.z = Mathf.Abs(tmpSize.z);
			bc.size = tmpSize;
			
			Vector3 center = bc.center;
			Vector3 size = bc.size;
			
			// Corners of the box face at z = center.z + size.z / 2. Example: a zero center and
			// size (2, -4, 1), made positive above, give x of ±1, y of ±2 and z of 0.5.
			meshLocal.vertices = new Vector3[4] {
				new Vector3(  0.5f * size.x + center.x, -0.5f * size.y + center.y,  0.5f * size.z + center.z),
				new Vector3(  0.5f * size.x + center.x,  0.5f * size.y + center.y,  0.5f * size.z + center.z),
				new Vector3( -0.5f * size.x + center.x, -0.5f * size.y + center.y,  0.5f * size.z + center.z),
				new Vector3( -0.5f * size.x + center.x,  0.5f * size.y + center.y,  0.5f * size.z + center.z)
			};
			
			// Two triangles sharing the edge between corners 1 and 2 cover the quad: 2-1-0 and
			// 3-1-2.
			meshLocal.triangles = new int[6] {2, 1, 0, 3, 1, 2};
			
			// u follows x, while v runs opposite to local y: the lower corners get v 1 and the
			// upper corners v 0.
			meshLocal.uv = new Vector2[4] {
				new Vector2(1F, 1F),
				new Vector2(1F, 0F),
				new Vector2(0F, 1F),
				new Vector2(0F, 0F)
			};
			
			// Bounds and normals are rebuilt after the arrays are set, so culling and lighting use
			// the new quad.
			meshLocal.RecalculateBounds();
			meshLocal.RecalculateNormals();
			meshLocal.Optimize();
			mf.mesh = meshLocal;
		}
	}
}
