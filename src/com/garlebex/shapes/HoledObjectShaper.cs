/*
 * Builds a flat holed mesh: side bands on an outer and an inner outline, optional rounded edges
 * where bands meet the faces, and top and bottom lids between the two outlines. All outlines come
 * from PathShapers at build time and every piece goes into one fold of a new MeshDescription. With
 * a middle outline, each lid is built as two rings meeting at it.
 */
using UnityEngine;

namespace com.garlebex.shapes {
public class HoledObjectShaper : Shaper {

	protected PathShaper innerCircleShaper;
	protected PathShaper midCircleShaper;
	protected PathShaper outerCircleShaper;
	protected PathShaper edgeProfileShaper;

	public HoledObjectShaper() {
	}

	public HoledObjectShaper (PathShaper innerCircleShaper, 
	                          PathShaper outerCircleShaper,
	                          PathShaper edgeProfileShaper,
	                          PathShaper midCircleShaper = null)
	{
		this.innerCircleShaper = innerCircleShaper;
		this.outerCircleShaper = outerCircleShaper;
		this.edgeProfileShaper = edgeProfileShaper;
		this.midCircleShaper = midCircleShaper;
	}

	public virtual MeshDescription Build(MeshQuality quality, Dimensions dimensions) {
		MeshDescription md = new MeshDescription ();
		bool useEdge = quality.HasEdge();
		// With edges, the bands shrink by edgeThickness at each end and the lid outlines move
		// edgeThickness inward from the outer outline and outward from the inner one; thickness 1
		// and edgeThickness 0.1 give bands from -0.4 to 0.4 and lids at -0.5 and 0.5.
		float edgeAdjust = useEdge ? dimensions.edgeThickness : 0;
		float bottomZ = -dimensions.thickness / 2;
		float topZ = +dimensions.thickness / 2;
		float bandBottomZ = -dimensions.thickness / 2 + edgeAdjust;
		float bandTopZ = +dimensions.thickness / 2 - edgeAdjust;

		Path innerCircle = innerCircleShaper.Build(quality, dimensions);
		Path outerCircle = outerCircleShaper.Build(quality, dimensions);
		Path edgeProfile = edgeProfileShaper.Build(quality, dimensions);

		// bands first
		Fold bandFold = md.Fold();

		Path bandPath = outerCircle.Clone ();
		Path outerEdgePath = outerCircle.Clone ().RangeAdjusted (-edgeAdjust);

		// Both copies differ only in radius, so Split yields the same number of parts for each and
		// index i pairs a band part with the edge part beside it.
		Path[] bandPaths = bandPath.Split();
		Path[] edgePaths = outerEdgePath.Split();

		for (int i = 0, n = bandPaths.Length; i < n; i++) {
			Path bandPart = bandPaths [i];
			Path edgePart = edgePaths [i];

			bandFold.Band (bandPart, bandBottomZ, bandTopZ);
			if (useEdge) {
				bandFold.Edge (edgePart, edgeProfile, bandTopZ, false, false);
				bandFold.Edge (edgePart, edgeProfile, bandBottomZ, false, true);
			}
		}

		bandPath = innerCircle.Clone ().RangeAdjusted(0);
		Path edgePath = innerCircle.Clone ().RangeAdjusted(edgeAdjust);
		bandPaths = bandPath.Split();
		edgePaths = edgePath.Split();

		for (int i = 0, n = bandPaths.Length; i < n; i++) {
			Path bandPart = bandPaths [i];
			Path edgePart = edgePaths [i];
			bandFold.Band (bandPart, bandBottomZ, bandTopZ, true);
			if (useEdge) {
				bandFold.Edge (edgePart, edgeProfile, bandTopZ, true, false);
				bandFold.Edge (edgePart, edgeProfile, bandBottomZ, true, true);
			}
		}

		if (midCircleShaper == null) {
			bandFold.Lid(edgePath, outerEdgePath, topZ, false);
			bandFold.Lid(edgePath, outerEdgePath, bottomZ, true);
		} else {
			Path interCircle = midCircleShaper.Build (quality, dimensions);
			bandFold.Lid (edgePath, interCircle, topZ, false);
			bandFold.Lid (interCircle, outerEdgePath, topZ, false);
			bandFold.Lid (edgePath, interCircle, bottomZ, true);
			bandFold.Lid (interCircle, outerEdgePath, bottomZ, true);
		}

		return md;
	}
}
}
