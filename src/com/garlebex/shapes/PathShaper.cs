/*
 * Two build contracts taking quality and dimensions: one returns a Path outline, the other a
 * MeshDescription.
 */
using UnityEngine;
using ponder.lang;

namespace com.garlebex.shapes {
public interface PathShaper {
	Path Build(MeshQuality quality, Dimensions dimensions);
}

public interface Shaper {
	MeshDescription Build(MeshQuality quality, Dimensions dimensions);
}
}
