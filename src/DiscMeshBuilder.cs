/*
 * Builds a rounded ring by handing the geometry to the com.garlebex.shapes MeshFactory instead of
 * generating vertices by hand. It passes a hole circle of innerRadius, an outer circle of
 * outerRadius, an edge arc, and quality settings of 30 segments. AddNumber places a label quad on
 * the rim using the same arithmetic as DiscMesh.
 */
using UnityEngine;
using com.garlebex.shapes;

public class DiscMeshBuilder : MonoBehaviour {
	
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
		this.segments = 30;
		
		if (sections % 4 != 0)
		{
			Debug.Log("Error, Sections = " + sections + " Must be a multiply of 4");
		}
		
		// With sections fixed at 16, each corner gets 4 subdivisions; a result of 1 is turned into
		// 0.
		int cornerSubdivisions = this.sections / 4;
		if (cornerSubdivisions == 1)
		{
			cornerSubdivisions = 0;
		}

		
		MeshQuality meshQuality = new MeshQuality(cornerSubdivisions, this.segments);
		
		var dimensions = new Dimensions(1, thickness, edgeRadius);
		var meshFactory = new MeshFactory (dimensions, meshQuality);
		
		// The second circle argument is relativeDiameter * 0.5 + 0.5, so relativeDiameter 1 passes
		// 1.0 and 0 passes 0.5. The hole circle always passes 0.5.
		var mountPath = PathShapes.Circle(outerRadius, relativeDiameter * 0.5f + 0.5f);
		var holePath = PathShapes.Circle(innerRadius, 0.5f);
		var edgeArc = PathShapes.EdgeArc ();
		var shaper = new HoledObjectShaper (holePath, mountPath, edgeArc, null);
		var mesh = meshFactory.CreateMesh(shaper);
		// No UVs, normals or bounds are set here; the mesh is assigned exactly as the factory
		// returns it.
		transform.GetComponent<MeshFilter>().mesh = mesh;
	}
	
	public GameObject AddNumber(Material material)
	{
		float textThickness = this.thickness * 0.05f;
		float z = -this.outerRadius - 0.0001f;
		float y0 = -this.thickness / 2f + this.edgeRadius / 2;
		float y1 = this.thickness / 2f - this.edgeRadius / 2;
		float y0p = (y0 - y1) / 2;
		float y1p = (y1 - y0) / 2;
		
		
		var go = GameObject.CreatePrimitive (PrimitiveType.Quad);
		go.transform.parent = this.gameObject.transform;
		go.transform.localPosition = new Vector3 (0, textThickness, z);
		go.transform.localScale = new Vector3 (y1p - y0p, y1 - y0 , 1);
		go.renderer.material = material;
		return go;
	}
}
