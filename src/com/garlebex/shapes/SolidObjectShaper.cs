using UnityEngine;

namespace com.garlebex.shapes {
/// <summary>
/// Solid piece: side bands, optional edges, and two lids with no hole.
/// </summary>
public class SolidObjectShaper : Shaper {

	protected PathShaper circleShaper;
	protected PathShaper edgeProfileShaper;

	public SolidObjectShaper() {
	}

	public SolidObjectShaper (PathShaper circleShaper,
	                          PathShaper edgeProfileShaper)
	{
		this.edgeProfileShaper = edgeProfileShaper;
		this.circleShaper = circleShaper;
	}

	public virtual MeshDescription Build(MeshQuality quality, Dimensions dimensions) {
		MeshDescription md = new MeshDescription ();
		float hlfThk = dimensions.thickness / 2;
		bool useEdge = quality.HasEdge();
		float edgeAdjust = useEdge ? dimensions.edgeThickness : 0;

		Path circle = circleShaper.Build (quality, dimensions);
		Path edgeProfile = edgeProfileShaper.Build (quality, dimensions);

		// bands first
		Fold fold = md.Fold (false);

		// The band sits edgeThickness inside the outline and short of each face by the same
		// amount. The edges follow the outline itself.
		Path bandPath = (useEdge ? circle.RangeAdjusted(-edgeAdjust) : circle);
		Path[] bandPaths = bandPath.Split ();
		for (int i = 0, n = bandPaths.Length; i < n; i++) {
			Path path = bandPaths [i];
			fold.Band (path, -hlfThk + edgeAdjust, +hlfThk - edgeAdjust);
		}
		if (useEdge) {
			Path[] edgePaths = circle.Split ();
			for (int i = 0, n = edgePaths.Length; i < n; i++) {
				Path path = edgePaths [i];
				fold.Edge (path, edgeProfile, +hlfThk - edgeAdjust, false, false);
				fold.Edge (path, edgeProfile, -hlfThk + edgeAdjust, false, true);
			}
		}

		// lids
		fold.Lid (circle, new Path(), +hlfThk, false);
		// Both lids take an empty inner path, so each covers the whole outline.
		fold.Lid (circle, new Path(), -hlfThk, true);

		return md;
	}
}

}
