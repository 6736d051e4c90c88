using UnityEngine;

namespace ponder.lang {
/// <summary>
/// Shared constants of the shapes library.
/// </summary>
public class Config {
	/// <summary>
	/// Degrees times this give radians.
	/// </summary>
	public const float DEG_TO_RAD = Mathf.PI / 180f;
}
}
