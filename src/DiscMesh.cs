/*
 * Generates a ring with rounded edges by sweeping a closed cross-section around the Y axis, then
 * gives it top-down UVs and puts it on this object's MeshFilter in Start. The cross-section has
 * sections points and the sweep has segments steps. The triangle loop relies on each vertex's
 * index being segment * sections + profile point. AddNumber attaches a square quad on the outer
 * rim to carry a label material.
 */
using UnityEngine;

public class DiscMesh : MonoBehaviour {
	
	public float innerRadius;
	public float outerRadius;
	public float edgeRadius;
	public float thickness;
	public int segments;
	public int sections;
	public float relativeDiameter = 1.0f;
		
	// Use this for initialization
	void Start () {
		this.sections = 16;
		// Larger discs get more segments: relativeDiameter 1 gives 24, and 0.5 gives 18.
		this.segments = (int)(12 * relativeDiameter) + 12;
		
		if (sections % 4 != 0)
		{
			Debug.Log("Error, Sections = " + sections + " Must be a multiply of 4");
		}
		Mesh mesh = new Mesh();
		
		if (sections % 2 == 1) {
			sections += 1;
		}
		
		int numVertices = this.sections * this.segments;
		int numFaces = 2 * this.sections * this.segments;
		
		Vector3[] vertices = new Vector3[numVertices];
		
		int halfSections = this.sections / 2;
		int curveSections = this.sections / 4;
		
		// generate vertices
		int curVertex = 0;
		// Each segment lays out 16 profile points in four arcs of radius edgeRadius, going around
		// the cross-section: inner bottom, inner top, outer top, outer bottom.
		for (var i = 0; i < segments; ++i) {
			float theta = i * 2 * Mathf.PI / this.segments;
			Vector3 segmentVector = new Vector3(Mathf.Cos(theta), 0, Mathf.Sin(theta));
						
			for (var j = 0; j < curveSections; ++j) {
				// beta steps by pi / (halfSections - 1), which is pi/7 here, so j = 0..7 sweeps
				// from -pi/2 to pi/2. The first two loops take the lower and upper halves of that
				// sweep around two arc centers at y = -thickness/2 + edgeRadius and y =
				// thickness/2 - edgeRadius.
				float beta = j * Mathf.PI / (halfSections - 1) - Mathf.PI / 2;
				// The inner arcs bulge toward the hole, since radius = innerRadius + edgeRadius -
				// cos(beta) * edgeRadius. At beta = -pi/2 the point lies at radius innerRadius +
				// edgeRadius on the bottom face, y = -thickness/2.
				Vector3 centerVector = (innerRadius + edgeRadius - Mathf.Cos(beta) * edgeRadius) * segmentVector;
				Vector3 upVector = new Vector3(0, Mathf.Sin(beta) * edgeRadius - thickness / 2 + edgeRadius, 0);
				vertices[curVertex++] = centerVector + upVector;

			}
			
			for (var j = curveSections; j < halfSections; ++j) {
				float beta = j * Mathf.PI / (halfSections - 1) - Mathf.PI / 2;
				Vector3 centerVector = (innerRadius + edgeRadius - Mathf.Cos(beta) * edgeRadius) * segmentVector;
				
				Vector3 upVector = new Vector3(0, Mathf.Sin(beta) * edgeRadius + thickness / 2 - edgeRadius, 0);
				vertices[curVertex++] = centerVector + upVector;
			}
			// The outer loops run j downward, so the profile continues from the top face over the
			// outer rim and back to the bottom. These arcs are mirrored with + cos(beta) around
			// centers at outerRadius - edgeRadius.
			for (var j = halfSections - 1; j >= halfSections - curveSections; --j) {
				float beta = j * Mathf.PI / (halfSections - 1) - Mathf.PI / 2;
				Vector3 centerVector = (outerRadius - edgeRadius + Mathf.Cos(beta) * edgeRadius) * segmentVector;
				
				Vector3 upVector = new Vector3(0, Mathf.Sin(beta) * edgeRadius + thickness / 2 - edgeRadius, 0);
				vertices[curVertex++] = centerVector + upVector;
			}
			for (var j = halfSections - 1 - curveSections; j >= 0; --j) {
				float beta = j * Mathf.PI / (halfSections - 1) - Mathf.PI / 2;
				Vector3 centerVector = (outerRadius - edgeRadius + Mathf.Cos(beta) * edgeRadius) * segmentVector;
				
				Vector3 upVector = new Vector3(0, Mathf.Sin(beta) * edgeRadius - thickness / 2 + edgeRadius, 0);
				vertices[curVertex++] = centerVector + upVector;
			}
		}
		
		mesh.vertices = vertices;
		int[] triangles = new int[numFaces * 2 * 3];
		
		// generate triangles
		int curTriangle = 0;
		
		for (var i = 0; i < segments; ++i) {
			// Both indices wrap with %, so the last segment joins the first and the last profile
			// point joins the first. This closes the surface without duplicated seam vertices.
			int j = (i + 1) % segments;
			
			for (var k = 0; k < this.sections; ++k) {
				int l = (k + 1) % this.sections;
				// Two triangles cover the quad between profile points k and l of segment i and the
				// same points of the next segment j.
				triangles[curTriangle++] = i * sections + k;
				triangles[curTriangle++] = j * sections + k;
				triangles[curTriangle++] = i * sections + l;
	
				triangles[curTriangle++] = i * sections + l;
				triangles[curTriangle++] = j * sections + k;
				triangles[curTriangle++] = j * sections + l;
			}
		}
		mesh.triangles = triangles;
		
		mesh.RecalculateNormals();
		
		Vector2[] uv = new Vector2[numVertices];
		
		for (var i = 0; i < numVertices; i++)
		{
			float u, v;
			Vector3 vertex = vertices[i];
			// UVs project each vertex straight down: x and z in [-outerRadius, outerRadius] map to
			// [0, 1]. A vertex at x = outerRadius gets u = 1, and one at the center gets 0.5.
			u = Mathf.InverseLerp(-outerRadius, outerRadius, vertex.x);
			v = Mathf.InverseLerp(-outerRadius, outerRadius, vertex.z);
			
			uv[i] = new Vector2(u, v);
		}
		
		mesh.uv = uv;
		
		// reculate mesh boundaries
		// Mesh needs to be recalculated
      	mesh.RecalculateBounds();
 
      	// Set the mesh to the meshfilter object.
      	transform.GetComponent<MeshFilter>().mesh = mesh;
	}
	
	public GameObject AddNumber(Material material)
	{
		float textThickness = this.thickness * 0.05f;
		// The quad sits 0.0001 beyond the outer rim on the -z side and is raised by 5% of the
		// thickness.
		float z = -this.outerRadius - 0.0001f;
		float y0 = -this.thickness / 2f + this.edgeRadius / 2;
		float y1 = this.thickness / 2f - this.edgeRadius / 2;
		float y0p = (y0 - y1) / 2;
		float y1p = (y1 - y0) / 2;
		
		
		var go = GameObject.CreatePrimitive (PrimitiveType.Quad);
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = new Vector3 (0, textThickness, z);
		// Both scale axes equal thickness - edgeRadius. With thickness 0.5 and edgeRadius 0.1, y0
		// = -0.2 and y1 = 0.2, giving a 0.4 by 0.4 quad.
		go.transform.localScale = new Vector3 (y1p - y0p, y1 - y0 , 1);
		go.renderer.material = material;
		return go;
	}
}
