/*
 * Builds a flat, single-sided arrow in the XY plane and, in Start, puts it on this object's
 * MeshFilter. The arrow is two vertical bars of width 2m joined by a horizontal bar at height h,
 * with a downward-pointing triangular head under one end. S and E choose which end gets the head.
 */
using UnityEngine;

public class ArrowMesh : MonoBehaviour {
	public const float Sin60 = 0.8660254f;
	
	public float m = 0.15f;
	
	public float a = 0.3f;
	public float b = 0.3f;
	public float h = 1.65f;
	
	public float S = -2.0f;
	public float E = 2.0f;
	
	public float t = 0.5f;
	public float th = 0.4f;
	// Use this for initialization
	public void Start () {
		Mesh mesh = new Mesh();
		float ls, rs, lb, rb, vertx, verty;
		// S < E puts the head under rs, otherwise under ls. The bar below the head stops at b +
		// th, the head's base, while the other bar starts at a. With the defaults S=-2 and E=2,
		// the bars sit at x=-2 and x=2, and the head's tip is at (2, 0.3) with its base from x=1.5
		// to 2.5 at y=0.7.
		if (S < E)
		{
			ls = S;
			rs = E;
			lb = a;
			rb = b + th;
			vertx = rs;
			verty = b;
		}
		else
		{
			ls = E;
			rs = S;
			lb = b + th;
			rb = a;
			vertx = ls;
			verty= b;
		}
		Vector3[] newVertices = new Vector3[13];
		newVertices[0].x = ls - m; newVertices[0].y = lb;
		newVertices[1].x = ls + m; newVertices[1].y = lb;
		newVertices[2].x = ls + m; newVertices[2].y = h - m;
		newVertices[3].x = ls - m; newVertices[3].y = h - m;
		newVertices[4].x = ls - m; newVertices[4].y = h + m;
		newVertices[5].x = rs + m; newVertices[5].y = h + m;
		newVertices[6].x = rs + m; newVertices[6].y = h - m;
		newVertices[7].x = rs - m; newVertices[7].y = h - m;
		newVertices[8].x = rs + m; newVertices[8].y = rb;
		newVertices[9].x = rs - m; newVertices[9].y = rb;
		newVertices[10].x = vertx + t; newVertices[10].y = verty + th;
		newVertices[11].x = vertx - t; newVertices[11].y = verty + th;
		newVertices[12].x = vertx; newVertices[12].y = verty;
		mesh.vertices = newVertices;

		// There are seven triangles: two each for the left bar (vertices 0-3), the top bar (3-6)
		// and the right bar (6-9), and one for the head (10-12). Their winding order decides which
		// side faces the camera.
		int[] triangles = new int[21];
		
		triangles[0] = 0;
		triangles[1] = 2;
		triangles[2] = 1;
		triangles[3] = 3;
		triangles[4] = 2;
		triangles[5] = 0;
		
		triangles[6] = 4;
		triangles[7] = 5;
		triangles[8] = 3;
		triangles[9] = 5;
		triangles[10] = 6;
		triangles[11] = 3;
		
		triangles[12] = 7;
		triangles[13] = 6;
		triangles[14] = 9;
		triangles[15] = 6;
		triangles[16] = 8;
		triangles[17] = 9;

		triangles[18] = 11;
		triangles[19] = 10;
		triangles[20] = 12;

		
		mesh.triangles = triangles;

		Vector2[] newUV = new Vector2[13];
		
		for (int i = 0; i < 13; i++)
		{
			// Every UV is (0, 0), so a texture is sampled at one point and the arrow shows a
			// single color.
			newUV[i] = new Vector2(0, 0);
		}
		
		mesh.uv = newUV;

		
		
		mesh.RecalculateNormals();

		mesh.RecalculateBounds();
		
		transform.GetComponent<MeshFilter>().mesh = mesh;
	}
}
