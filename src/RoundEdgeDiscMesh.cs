using UnityEngine;

public class RoundEdgeDiscMesh : MonoBehaviour {
    public float innerRadius;
    public float outerRadius;
    public float discRadius;
    public int segments;
    public int sections;

    // Use this for initialization
    void Start () {
        // These config variables can be used to configure the radii of the disc.
        // You can even have negative innerRadius to have a disc without a hole
        // at it's center. Obviously, keep innerRadius < outerRadius.
        sections = 14;
        segments = 14;

        // Declare and initialize mesh
        Mesh mesh = new Mesh();

        // Make sufficiently large circle arcs for rounded edge discs.
        if (sections % 2 == 1) { sections++; }

        int vertexCount = sections * segments;
        // Two triangles per quad, one quad per vertex, since both loops wrap.
        int triangleCount = 2 * sections * segments;

        // Define vertices
        Vector3[] vertices = new Vector3[vertexCount];

        // Generate vertices along each segment
        int k = 0;
        for (int i = 0; i < segments; ++i)
        {
            // Angle of segment from z axis (0th segment is in +z)
            float radiusAngle = Mathf.PI * 2 * i / segments;

            // Unit vector pointing out at ith segment
            Vector3 radiusVector = new Vector3(
                Mathf.Cos(radiusAngle), 0, Mathf.Sin(radiusAngle));

            // Generate bottom half of section
            int half = sections / 2;
            for (int j = 0; j < half; ++j)
            {
                // Angle on depth axis
                float theta = Mathf.PI * j / (half - 1) - Mathf.PI / 2.0f;
                Vector3 x = (innerRadius + discRadius -
                    Mathf.Cos(theta) * discRadius) * radiusVector;
                Vector3 y = new Vector3(0f, Mathf.Sin(theta) * discRadius, 0f);
                vertices[k++] = x + y;
            }

            // Generate top half of section
            for (int j = 0; j < half; ++j)
            {
                // Angle on depth axis
                float theta = Mathf.PI * (half - j - 1) / (half - 1) - Mathf.PI / 2.0f;
                Vector3 x = (outerRadius - discRadius +
                    Mathf.Cos(theta) * discRadius) * radiusVector;
                Vector3 y = new Vector3(0f, Mathf.Sin(theta) * discRadius, 0f);
                vertices[k++] = x + y;
            }
        }

        mesh.vertices = vertices;
        // Sized 6 times triangleCount, which is twice the ints needed; the unused tail stays 0 and
        // makes degenerate triangles at vertex 0.
        int[] triangles = new int[6 * triangleCount];

        // Generate triangles
        k = 0;
        for (int i = 0; i < segments; ++i)
        {
            // Wraps around so the last segment joins the first and closes the ring.
            int ip = (i+1) % segments;
            for (int j = 0; j < sections; ++j)
            {
                // Wraps so the last section joins the first and closes the cross-section.
                int jp = (j+1) % sections;
                triangles[k++] = i * sections + j;
                triangles[k++] = ip * sections + j;
                triangles[k++] = i * sections + jp;
                triangles[k++] = i * sections + jp;
                triangles[k++] = ip * sections + j;
                triangles[k++] = ip * sections + jp;
            }
        }

        // Assign triangles
        mesh.triangles = triangles;

        // Calculate normals
        mesh.RecalculateNormals();

        Vector2[] uvs = new Vector2[vertexCount];
        for (int i = 0; i < vertexCount; ++i)
        {
            Vector3 v = vertices[i];
            // Planar projection from above: x and z across -outerRadius..outerRadius map to 0..1.
            float u = Mathf.InverseLerp(-outerRadius, outerRadius, v.x);
            float w = Mathf.InverseLerp(-outerRadius, outerRadius, v.z);
            uvs[i] = new Vector2(u, w);
        }
        mesh.uv = uvs;
        mesh.RecalculateBounds();

        // Finally assign mesh to object's MeshFilter
        gameObject.GetComponent<MeshFilter>().mesh = mesh;
	}
}
