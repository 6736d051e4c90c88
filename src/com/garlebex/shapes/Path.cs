/*
 * Holds an outline as an ordered list of polar points, with factories that build outlines and
 * transforms that copy, scale or cut them. closedCircuit means the last point joins back to the
 * first, and a point whose endOfLineSegment flag is set ends one part, which is where Split cuts.
 * CircularCoord is a struct, so each in-place change reads an element, edits the copy and writes
 * it back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ponder.lang;
using System;

namespace com.garlebex.shapes {
public class Path {
	public List<CircularCoord> points = new List<CircularCoord> ();
	public bool closedCircuit = true;

	public Path() {
	}

	public void LineTo(float angle, float normal, float radius) {
		points.Add (new CircularCoord (angle, normal, radius));
	}

	public void LineToXY(float x, float y, float nx, float ny) {
		points.Add (new CircularCoord (x, y, nx, ny));
	}

	/// <summary>
	/// Does nothing on an empty path; otherwise flags the latest point so the part built so far
	/// ends there.
	/// </summary>
	public void CloseLine() {
		if (points.Count > 0) {
			CircularCoord c = points [points.Count - 1];
			if (!c.endOfLineSegment) {
				c.endOfLineSegment = true;
				points [points.Count - 1] = c;
			}
		}
	}

	/// <summary>
	/// Returns this same instance, not a copy, when delta is 0 and k is 1, so a caller that edits
	/// the result edits the original; otherwise a copy, where radius 0.5 with delta 0.1 and k 2
	/// becomes 1.1.
	/// </summary>
	public Path RangeAdjusted(float delta, float k = 1.0f) {
		if (delta == 0 && k == 1.0f) {
			return this;
		}
		else {
			return Clone ().AdjustRange(delta, k);
		}
	}

	public Path AdjustRange(float delta, float k = 1.0f) {
		for (int i = 0, n = points.Count; i < n; i++) {
			CircularCoord c = points [i];
			c.radius = c.radius * k + delta;
			points [i] = c;
		}
			
		return this;
	}

	public Path AdjustAngle(float delta) {
		for (int i = 0, n = points.Count; i < n; i++) {
			CircularCoord c = points [i];
			c.angle += delta;
			c.normal += delta;
			points [i] = c;
		}
			
		return this;
	}

	public Path Clone() {
		Path cloned = new Path ();
		cloned.closedCircuit = closedCircuit;
		cloned.points = new List<CircularCoord> (points.Count);
		for (int i = 0, n = points.Count; i < n; i++) {
			CircularCoord c = points [i];
			cloned.points.Add (c);
		}

		return cloned;
	}

	/**
	 * Copies the starting point to be an ending one.
	 */
	public Path CloseCircuit() {
		// Clearing closedCircuit keeps a second call from appending again; the copied point keeps
		// its flag.
		if (closedCircuit && points.Count > 0) {
			closedCircuit = false;
			points.Add (points [0]);
		}
		return this;
	}

	/// <summary>
	/// Cuts the outline into parts that each end at a point of the largest radius; two such points
	/// in a row restart the part at the later one, and points left after the last cut are dropped.
	/// Radii [1, 0.5, 1, 0.5] on a closed path give [p0, p1, p2] and [p3, p0]; equal radii give no
	/// parts.
	/// </summary>
	public Path[] RemoveConcaves() {
		double maxRadius = 0;
		double minRadius = Double.MaxValue;
		for (int i = 0, n = points.Count; i < n; i++) {
			float r = points [i].radius;
			maxRadius = Math.Max (maxRadius, r);
			minRadius = Math.Min (minRadius, r);
		}

		List<Path> paths = new List<Path> ();

		if (minRadius == maxRadius) {
			return paths.ToArray ();
		}

		Path edit = new Path ();
		edit.closedCircuit = false;

		for (int i = 0, n = points.Count + (closedCircuit ? 1 : 0); i < n; i++) {
			int j = i % points.Count;
			CircularCoord item = points [j];
			if (item.radius < maxRadius) {
				edit.points.Add (item);
			} else {
				int count = edit.points.Count;
				if (count == 0) {
					edit.points.Add (item);
				} else {
					bool addNew = edit.points [count - 1].radius == maxRadius;
					if (!addNew) {
						edit.points.Add (item);
						paths.Add (edit);
						edit = new Path ();
						edit.closedCircuit = false;
					} else {
						edit.points.Clear ();
						edit.points.Add (item);
					}
				}
			}
		}
		return paths.ToArray();
	}

	/// <summary>
	/// Returns a default point, all zero and unflagged, when the path is empty; Last does the same.
	/// </summary>
	public CircularCoord First() {
		if (points.Count == 0) {
			return new CircularCoord();
		} else {
			return points [0];
		}
	}

	public CircularCoord Last() {
		int s = points.Count;
		if (s == 0) {
			return new CircularCoord();
		} else {
			return points [s - 1];
		}
	}

	public override string ToString() {
		StringBuilder sb = new StringBuilder ();
		foreach (CircularCoord c in points) {
			if (sb.Length > 0) {
				sb.Append (", ");
			}
			sb.Append ('{');
			sb.Append ("angle=" + c.angle + ", ");
			sb.Append ("normal=" + c.normal + ", ");
			sb.Append ("radius=" + c.radius + ", ");
			sb.Append ("x=" + c.X () + ", ");
			sb.Append ("y=" + c.Y ());
			sb.Append ('}');
		}
		return sb.ToString();
	}

	/**
	 * Ensures the last point is the same to the first one.
	 * Then Splits the Path on edge connections (off edges).
	 */
	public Path[] Split() {
		// The part count depends only on point count and flags, not positions. A closed square of
		// four flagged corners becomes five points here and splits into four two-point sides; an
		// unflagged circle counts one part and is returned whole.
		Path p = Clone().CloseCircuit ();

		// This first pass counts the parts to size the array. A part starts at the first point and
		// after every marked point but the last one.
		int s = 0;
		bool addNew = false;
		for (int i = 0; i < p.points.Count; i++) {
			if (!addNew && (i == 0 || i < p.points.Count - 1)) {
				s++;
				addNew = true;
			}
			if (p.points [i].endOfLineSegment) {
				addNew = false;
			}
		}

		if (s == 1) {
			return new Path[1]{ p };
		}

		int j = 0;
		Path [] pp = new Path[s];
		Path pn = null;
		for (int i = 0; i < p.points.Count; i++) {
			CircularCoord c = p.points [i];
			// The last point has ended the last part already.
			if (pn == null && j == s) {
				break;
			}
			if (pn == null) {
				pp [j++] = pn = new Path ();
				pn.closedCircuit = false;
			}
			pn.points.Add (c);
			if (c.endOfLineSegment) {
				// Each part also takes the point after its end mark, so neighbouring parts share
				// that vertex. The last point has none after it.
				int z = ((i + 1) % p.points.Count);
				if (z > 0) {
					pn.points.Add (p.points [z]);
				}
				pn = null;
			}
		}
		return pp;
	}

	/// <summary>
	/// Every vertex is flagged and its normal equals its angle, so Split gives one part per side; 4
	/// points from angle 0 lie at 0, 90, 180 and 270.
	/// </summary>
	public static Path NAngle(int nPoints, float radius, float startAngle = 0) {
		Path path = new Path ();

		float da = startAngle;
		float t = 360.0f / nPoints;

		for (int i = 0; i < nPoints; i++) {
			path.LineTo (da, da, radius);
			path.CloseLine ();

			da += t;
		}
		path.closedCircuit = true;
		return path;
	}

	public static Path Circle(int nPoints, float radius, float startAngle = 0) {
		Path path = new Path ();

		float da = startAngle;
		float t = 360.0f / nPoints;

		for (int i = 0; i < nPoints; i++) {
			path.LineTo (da, da, radius);

			da += t;
		}
		path.closedCircuit = true;
		return path;
	}

	public static Path Arc(int nPoints, float radius, float startAngle, float endAngle, bool sharpEdges = false) {
		Path path = new Path ();
		// One vertex becomes two flagged points at the middle angle and radius times the square
		// root of 2, with the start and end angles as normals; this early return keeps
		// closedCircuit at its default true.
		if (nPoints == 1) {
			float middle = (endAngle + startAngle) / 2;
			float longHypo = radius * Mathf.Sqrt (2.0f);

			path.LineTo (middle, startAngle, longHypo);
			path.CloseLine ();
			path.LineTo (middle, endAngle, longHypo);
			path.CloseLine ();
			return path;
		} else {
			float total = endAngle - startAngle;
			float da = startAngle;
			// Spacing includes both ends: 4 points from 0 to 180 lie at 0, 60, 120 and 180.
			float s = total / (nPoints - 1);

			for (int i = 0; i < nPoints; i++) {
				path.LineTo (da, da, radius);

				if (sharpEdges)
					path.CloseLine ();

				da += s;
			}
		}
		path.closedCircuit = false;
		return path;
	}

	public static Path Square(float width, float angle, int n = 1) {
		Path path = new Path ();
		path.closedCircuit = true;

		float hw = width / 2.0f;
		// Corners run counterclockwise from top right, each flagged and carrying the normal of the
		// side leading to the next corner; (0, +1) is stored as 90 degrees.
		path.LineToXY(+hw, +hw, 0, +1);
		path.CloseLine ();
		path.LineToXY(-hw, +hw, -1, 0);
		path.CloseLine ();
		path.LineToXY(-hw, -hw, 0, -1);
		path.CloseLine ();
		path.LineToXY(+hw, -hw, +1, 0);
		path.CloseLine ();

		return path;
	}

	public static Path Rectangle (float x1, float y1, float x2, float y2) {
		Path path = new Path ();
		path.closedCircuit = true;

		path.LineToXY(x2, y1, 0, +1);
		path.CloseLine ();
		path.LineToXY(x1, y1, -1, 0);
		path.CloseLine ();
		path.LineToXY(x1, y2, 0, -1);
		path.CloseLine ();
		path.LineToXY(x2, y2, +1, 0);
		path.CloseLine ();

		return path;
	}
		

	public static Path RoundSquare (float edgeRad, int nVertex, float width) {
		// Fewer than 8 requested vertices give a plain square.
		if (nVertex < 8) {
			return Square (width, 0, 1);
		}
		Path path = new Path ();
		path.closedCircuit = true;
		// Each corner gets a quarter of the vertices, rounded up, over 90 degrees: 16 gives 4
		// points 30 degrees apart, with corner centres at plus or minus width/2 - edgeRad.
		int n = (nVertex + 3) / 4;
		float da = 0;
		float k = 90.0f / (n - 1);

		float whc = width / 2 - edgeRad;
		for (int i = 0; i < n; i++) {
			if (i > 0) {
				da += k;
			}
			float nx = Mathf.Cos (da * Config.DEG_TO_RAD);
			float ny = Mathf.Sin (da * Config.DEG_TO_RAD);
			float x = whc + nx * edgeRad;
			float y = whc + ny * edgeRad;
			path.LineToXY (x, y, nx, ny);
		}
		path.CloseLine ();

		// da is not advanced for a corner's first point, so each corner starts at the angle where
		// the previous one ended.
		for (int i = 0; i < n; i++) {
			if (i > 0) {
				da += k;
			}
			float nx = Mathf.Cos (da * Config.DEG_TO_RAD);
			float ny = Mathf.Sin (da * Config.DEG_TO_RAD);
			float x = -whc + nx * edgeRad;
			float y = +whc + ny * edgeRad;
			path.LineToXY (x, y, nx, ny);
		}
		path.CloseLine ();

		for (int i = 0; i < n; i++) {
			if (i > 0) {
				da += k;
			}
			float nx = Mathf.Cos (da * Config.DEG_TO_RAD);
			float ny = Mathf.Sin (da * Config.DEG_TO_RAD);
			float x = -whc + nx * edgeRad;
			float y = -whc + ny * edgeRad;
			path.LineToXY (x, y, nx, ny);
		}
		path.CloseLine ();

		for (int i = 0; i < n; i++) {
			if (i > 0) {
				da += k;
			}
			float nx = Mathf.Cos (da * Config.DEG_TO_RAD);
			float ny = Mathf.Sin (da * Config.DEG_TO_RAD);
			float x = +whc + nx * edgeRad;
			float y = -whc + ny * edgeRad;
			path.LineToXY (x, y, nx, ny);
		}
		path.CloseLine ();

		path.closedCircuit = true;
		return path;
	}

	public static Path RoundEndedSquare (float width, int nVertex, float startAngle) {
		Path path = new Path ();
		path.closedCircuit = true;
		float da = startAngle;
		float k = 180.0f / (nVertex - 1);

		float hlf = width / 2;

		for (int i = 0; i < nVertex; i++) {
			if (i > 0) {
				da += k;
			}
			float nx = Mathf.Cos (da * Config.DEG_TO_RAD);
			float ny = Mathf.Sin (da * Config.DEG_TO_RAD);
			float x = nx * hlf;
			float y = ny * hlf;
			path.LineToXY (x, y, nx, ny);
		}
		path.CloseLine ();

		// After the half circle da is startAngle + 180; the two square corners sit at startAngle +
		// 225 and + 315, at MeshFactory.SQRT_2 times the half width, with normals startAngle + 180
		// and + 270.
		da += 45;
		path.LineTo (da, da - 45, MeshFactory.SQRT_2 * hlf);
		path.CloseLine ();

		da += 90;
		path.LineTo (da, da - 45, MeshFactory.SQRT_2 * hlf);
		path.CloseLine ();

		path.closedCircuit = true;
		return path;
	}

	public static Path Cog(int teeth, float r1, float r2) {
		Path path = new Path ();
		// Each tooth has two halves of 360 / (2 * teeth) degrees, 9 for 20 teeth: a stretch at r1,
		// a radial step to r2 with normal da + 90, a stretch at r2 and a step back with normal da
		// - 90, each flagged, so Split gives four parts per tooth.
		float dda = 360.0f / (teeth * 2);
		float da = 0;
		for (int i = 0; i < teeth; i++) {
			path.LineTo (da, da, r1);
			da += dda;
			path.LineTo (da, da, r1);
			path.CloseLine ();
			path.LineTo (da, da + 90, r1);
			path.LineTo (da, da + 90, r2);
			path.CloseLine ();
			path.LineTo (da, da, r2);
			da += dda;
			path.LineTo (da, da, r2);
			path.CloseLine ();
			path.LineTo (da, da - 90, r2);
			path.LineTo (da, da - 90, r1);
			path.CloseLine ();
		}
		return path;
	}

	public static Path Star(int n, float r1, float r2) {
		Path path = new Path ();

		float dda = 360.0f / (n * 2);
		float da = 0;
		for (int i = 0; i < n; i++) {
			path.LineTo (da, 0, r1);
			path.CloseLine ();

			da += dda;
			path.LineTo (da, 0, r2);
			path.CloseLine ();
			da += dda;
		}

		// Each normal is the direction to the following point, wrapping from last to first, minus
		// 90 and kept non-negative, which points right of the direction of travel.
		for (int i = 0, s = path.points.Count; i < s; i++) {
			int j1= i;
			int j2 = (i + 1) % s;
			CircularCoord c1 = path.points [j1];
			CircularCoord c2 = path.points [j2];
			float tn = CircularCoord.Tangent (c1, c2);
			c1.normal = tn - 90;
			if (c1.normal < 0) {
				c1.normal += 360;
			}
			path.points [j1] = c1;
		}

		return path;
	}
}
}
