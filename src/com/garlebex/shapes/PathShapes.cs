/*
 * Factory methods that wrap outline and edge-profile recipes as PathShapers, plus the PathShaper
 * classes themselves. Most classes keep their parameters and build a new Path on each Build call
 * from the current MeshQuality and Dimensions. The NAngle, Star and Cog factories build their Path
 * once and wrap it in AsIs, so afterwards only width scaling changes it.
 */
using UnityEngine;
using ponder.lang;

namespace com.garlebex.shapes {
public class PathShapes {

	public PathShapes() {
	}

	public static PathShaper AsIs(Path path) {
		return new AsIs (path);
	}

	public static PathShaper Circle(float radius = 1f, float qualityFactor = 1f) {
		return new CirclePathShaper (radius, qualityFactor);
	}

	public static PathShaper Square(float width = 1) {
		return new SquareShaper (width);
	}

	public static PathShaper RoundSquare(float edgeRad = 0.1f, float width = 1.0f) {
		return new RoundSquareShaper (edgeRad, width);
	}

	public static PathShaper NAngle(int n, float radius = 1.0f, float angle = 0.0f) {
		return AsIs (Path.NAngle (n, radius, angle));
	}

	public static PathShaper Star(int n, float r1, float r2) {
		return AsIs (Path.Star (n, r1, r2));
	}

	public static PathShaper Cog(int n, float r1, float r2) {
		return AsIs (Path.Cog (n, r1, r2));
	}

	public static PathShaper RoundEndedSquare(float width, float angle) {
		return new RoundEndedSquareShaper (width, angle);
	}

	public static PathShaper NoEdge() {
		return new NoEdgeShaper ();
	}

	public static PathShaper EdgeArc() {
		return new EdgeArcShaper (0, 90, -1, false, 1);
	}

	/// <summary>
	/// Four flagged vertices at 0, 60, 120 and 180 degrees.
	/// </summary>
	public static PathShaper EdgeSquare180() {
		return new EdgeArcShaper (0, 180, 4, true, 1);
	}

	public static PathShaper ProfileSquareShaper() {
		return new ProfileSquareShaper (0.5f);
	}
}

public class AsIs : PathShaper {
	private Path path;

	public AsIs(Path path) {
		this.path = path;
	}

	/// <summary>
	/// Returns the stored Path itself when width is 1, so all callers share one instance and must
	/// not edit it; other widths give a copy with radii multiplied by the width.
	/// </summary>
	public Path Build(MeshQuality quality, Dimensions dimensions) {
		if (dimensions.width == 1.0f) {
			return path;
		} else {
			return path.Clone ().AdjustRange (0, dimensions.width);
		}
	}
}

public class SquareShaper : PathShaper {
	private float width;

	public SquareShaper(float width = -1) {
		this.width = width;
	}

	public Path Build(MeshQuality quality, Dimensions dimensions) {
		return Path.Square (width * dimensions.width, 0, 1);
	}
}

public class RoundSquareShaper : PathShaper {
	private float width;
	private float edgeRad;

	public RoundSquareShaper(float edgeRad = 0.1f, float width = -1) {
		this.width = width;
		this.edgeRad = edgeRad;
	}

	public Path Build(MeshQuality quality, Dimensions dimensions) {
		// circularQuality is passed as the vertex count, so below 8 this builds a plain square.
		return Path.RoundSquare (edgeRad, quality.circularQuality, width * dimensions.width);
	}
}

public class RoundEndedSquareShaper : PathShaper {
	private float angle;
	private float width;

	public RoundEndedSquareShaper(float width, float angle = 0) {
		this.width = width;
		this.angle = angle;
	}

	public Path Build(MeshQuality quality, Dimensions dimensions) {
		// The rounded half gets about half the circular vertices: quality 16 gives (16 + 1) / 2 =
		// 8.
		return Path.RoundEndedSquare (width * dimensions.width, (quality.circularQuality + 1) / 2, angle);
	}
}

public class CirclePathShaper : PathShaper {
	private float radius;
	private float qualityFactor;

	public CirclePathShaper(float radius = 1, float qualityFactor = 1) {
		this.radius = radius;
		this.qualityFactor = qualityFactor;
	}

	public Path Build(MeshQuality quality, Dimensions dimensions) {
		// Vertex count is the quality scaled by qualityFactor and rounded up, at least 4: factor
		// 0.4 and quality 16 give 6.4, so 7.
		int n = (int)Mathf.Ceil(qualityFactor * quality.circularQuality);
		if (n < 4) {
			n = 4;
		}
		return Path.Circle (n, radius * dimensions.width, 0);
	}
}

public class EdgeArcShaper : PathShaper {
	private float startAngle;
	private float endAngle;
	private int vertices;
	private float rad;
	private bool sharpAngles;

	public EdgeArcShaper(float startAngle = 0, float endAngle = 90, int vertices = -1,
		bool sharpAngles = false, float rad = 1.0f) 
	{
		this.startAngle = startAngle;
		this.endAngle = endAngle;
		this.vertices = vertices;
		this.rad = rad;
		this.sharpAngles = sharpAngles;
	}

	public Path Build(MeshQuality quality, Dimensions dimensions) {
		// The arc radius follows the edge thickness, and a positive vertex count overrides
		// edgeQuality.
		float d = rad * dimensions.edgeThickness;
		int n = vertices > 0 ? vertices : quality.edgeQuality;
		return Path.Arc (n, d, startAngle, endAngle, sharpAngles);
	}
}

public class NoEdgeShaper : PathShaper {
	public NoEdgeShaper() {
	}

	public Path Build(MeshQuality quality, Dimensions dimensions) {
		return new Path ();
	}
}

public class ProfileSquareShaper : PathShaper {
	private float radius;

	public ProfileSquareShaper(float radius = 0.5f) {
		this.radius = radius;
	}

	public Path Build(MeshQuality quality, Dimensions dimensions) {
		float rw = radius * dimensions.width;
		// Rectangle from x 0 to radius times width, and from y +thickness/2 down to -thickness/2.
		return Path.Rectangle (0, dimensions.thickness / 2, rw, -dimensions.thickness / 2);
	}
}

}
