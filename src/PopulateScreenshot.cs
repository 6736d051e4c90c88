/*
 * Places four copies of the template disc in a stack above the discs object, each with its own
 * mesh sizes and, when found, a material loaded from Resources.
 */
using UnityEngine;

public class PopulateScreenshot : MonoBehaviour {
    public GameObject templateDisc;
    public GameObject discs;

	// Use this for initialization
	void Start () {
        int count = 4;
        DiscMesh dm = templateDisc.GetComponent<DiscMesh>();
        float innerRadius = dm.innerRadius;
        float outerRadius = dm.outerRadius;
        float thickness = Mathf.Min(1.4f / count, 0.35f);
        float y = thickness / 2.0f;
        thickness *= 0.8f;

        for (int i = 0; i < count; i++)
        {
            float t = (float)i / (count - 1);
            // With count 4, thickness 0.35 becomes 0.28 and y is 0.175, so i = 0 sits highest at
            // 1.015 and i = 3 lowest at 0.175.
            float h = Mathf.Lerp(y, y + thickness * (count - 1), 1 - t);
            Vector3 position = new Vector3(0, h, 0);
            Quaternion rot = Quaternion.identity;
            GameObject go = Instantiate(templateDisc, position + discs.transform.position, rot) as GameObject;
            DiscMesh dm2 = go.GetComponent<DiscMesh>();
            dm2.innerRadius = innerRadius;
            // Outer radius grows with t, so the bottom disc gets the template's outer radius and
            // the top one the smallest.
            dm2.outerRadius = Mathf.Lerp(innerRadius * 2 + y * 2, outerRadius, t);
            dm2.edgeRadius = thickness / 4;
            dm2.thickness = thickness;
            go.SetActive(true);

            string path = "Materials/Disc_" + (i % 9 + 11);
            Material material = Resources.Load(path, typeof(Material)) as Material;
            if (material != null)
            {
                go.renderer.material = material;
            }
        }
	}
}
