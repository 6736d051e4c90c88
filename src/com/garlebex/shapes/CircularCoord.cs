/*
 * Stores a point in polar form, with angle and normal direction in degrees and a radius, and
 * converts it to and from Cartesian values. The endOfLineSegment flag travels with the point and
 * marks where Path.Split cuts an outline.
 */
using UnityEngine;
using ponder.lang;

namespace com.garlebex.shapes {
public struct CircularCoord {
	public float angle;
	public float normal;
	public float radius;
	public bool endOfLineSegment;

	public CircularCoord(float angle, float normal, float radius, bool endOfLineSegment = false) {
		this.angle = angle;
		this.normal = normal;
		this.radius = radius;
		this.endOfLineSegment = endOfLineSegment;
	}

	/// <summary>
	/// Converts a Cartesian point and normal vector: (0, 1, 0, 1) gives radius 1, angle 90 and
	/// normal 90, and the normal's length is discarded.
	/// </summary>
	public CircularCoord(float x, float y, float nx, float ny, bool endOfLineSegment = false) {
		this.radius = Mathf.Sqrt (x * x + y * y);
		this.angle = Atan (x, y);
		this.normal = Atan (nx, ny);
		this.endOfLineSegment = endOfLineSegment;
	}

	public void Set(float angle, float normal, float radius, bool endOfLineSegment = false) {
		this.angle = angle;
		this.normal = normal;
		this.radius = radius;
		this.endOfLineSegment = endOfLineSegment;
	}
		
	public void Set(float x, float y, float nx, float ny, bool endOfLineSegment = false) {
		this.radius = Mathf.Sqrt (x * x + y * y);
		this.angle = Atan (x, y);
		this.normal = Atan (nx, ny);
		this.endOfLineSegment = endOfLineSegment;
	}

	public float X() {
		return radius * Mathf.Cos (angle * Config.DEG_TO_RAD);
	}

	public float Y() {
		return radius * Mathf.Sin (angle * Config.DEG_TO_RAD);
	}

	/// <summary>
	/// Direction, in the same degrees, of the straight line from one point's Cartesian position to
	/// the other's.
	/// </summary>
	public static float Tangent(CircularCoord from, CircularCoord to) {
		float x = to.X () - from.X ();
		float y = to.Y () - from.Y ();
		return Atan (x, y);
	}

	/// <summary>
	/// Takes x before y, unlike Mathf.Atan2, and adds 360 to negative results: (0, -1) gives -90,
	/// returned as 270.
	/// </summary>
	public static float Atan(float x, float y) {
		float a = Mathf.Atan2 (y, x);
		a /= Config.DEG_TO_RAD;
		if (a < 0) {
			a += 360;
		}
		return a;
	}
}
}
