/*
 * Checks the mesh code: every Shaper preset in `Shapes` and a `DiscMeshBuilder` component must
 * give triangles that index only existing vertices. Path splitting, corner normals and the quality
 * limit are checked directly.
 */
using System.Reflection;
using com.garlebex.shapes;
using UnityEngine;
using Xunit;

public class ShapesTests
{
	/// <summary>
	/// Reflection makes one theory case per public Shaper field, so a new preset is tested without
	/// editing this file.
	/// </summary>
	public static TheoryData<string> Presets()
	{
		TheoryData<string> names = new TheoryData<string>();
		foreach (FieldInfo field in typeof(Shapes).GetFields()) {
			if (typeof(Shaper).IsAssignableFrom(field.FieldType)) names.Add(field.Name);
		}
		return names;
	}

	[Theory]
	[MemberData(nameof(Presets))]
	public void EachPresetBuildsAMeshWhoseTrianglesUseItsVertices(string preset)
	{
		Shaper shaper = (Shaper)typeof(Shapes).GetField(preset).GetValue(null);
		AssertTrianglesWithin(new MeshFactory().CreateMesh(shaper));
	}

	[Fact]
	public void DiscMeshBuilderBuildsAHoledRing()
	{
		Engine.Reset();
		GameObject disc = new GameObject("Disc");
		disc.AddComponent<MeshFilter>();
		DiscMeshBuilder builder = disc.AddComponent<DiscMeshBuilder>();
		builder.innerRadius = 0.15f;
		builder.outerRadius = 0.9f;
		builder.thickness = 0.35f;
		builder.edgeRadius = 0.35f / 4;
		// One engine frame lets the component build its mesh.
		Engine.Frame();

		Mesh mesh = disc.GetComponent<MeshFilter>().mesh;
		AssertTrianglesWithin(mesh);
		// With outer radius 0.9 the widest vertex lies near x = 0.9.
		Assert.InRange(mesh.bounds.max.x, 0.89f, 0.91f);
	}

	[Fact]
	public void SplitGivesOnePartPerSideTheSquaresCornersFaceTheirSidesAndQualityStopsAtTheTable()
	{
		Path[] sides = Path.NAngle(4, 1).Split();
		Assert.Equal(4, sides.Length);
		Assert.All(sides, side => Assert.Equal(2, side.points.Count));
		Assert.Equal(2, Path.Arc(3, 1, 0, 90, true).Split().Length);

		Path square = Path.RoundEndedSquare(1, 3, 0);
		Assert.Equal(270, square.points[4].normal, 3);

		// Quality 6 lies beyond the table and throws.
		Assert.Throws<System.ArgumentException>(() => new MeshFactory().SetQuality(6));
	}

	/// <summary>
	/// A valid mesh is non-empty, has whole triangles, and has every index within the vertex array.
	/// </summary>
	internal static void AssertTrianglesWithin(Mesh mesh)
	{
		Assert.NotEmpty(mesh.triangles);
		Assert.Equal(0, mesh.triangles.Length % 3);
		Assert.All(mesh.triangles, i => Assert.InRange(i, 0, mesh.vertices.Length - 1));
	}
}
