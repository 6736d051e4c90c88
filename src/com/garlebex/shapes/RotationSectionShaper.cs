/*
 * Builds a mesh by generating two outlines from PathShapers for the given quality and dimensions
 * and handing both, rotation path first, to a single RotationSection call on one fold of a new
 * MeshDescription. Both outlines are rebuilt on every Build.
 */
using UnityEngine;

namespace com.garlebex.shapes {
public class RotationSectionShaper : Shaper {

	protected PathShaper rotationShaper;
	protected PathShaper sectionShaper;

	public RotationSectionShaper(PathShaper rotationShaper, PathShaper sectionShaper) {
		this.rotationShaper = rotationShaper;
		this.sectionShaper = sectionShaper;
	}

	public virtual MeshDescription Build(MeshQuality quality, Dimensions dimensions) {
		MeshDescription md = new MeshDescription ();

		Fold fold = md.Fold ();

		Path rotationPath = rotationShaper.Build (quality, dimensions);
		Path sectionPath = sectionShaper.Build (quality, dimensions);

		fold.RotationSection (rotationPath, sectionPath);

		return md;
	}
}
}
