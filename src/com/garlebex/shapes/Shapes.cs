/*
 * Ready-made shared shapers: basic outlines and edge profiles, then solid and holed objects
 * combining them. Each entry is a static field, so all users of a shape share one shaper and, for
 * outlines wrapped in AsIs, one Path.
 */
using ponder.lang;
using Lang = UnityEngine;

namespace com.garlebex.shapes {
public class Shapes {

	/// <summary>
	/// Static initializers run in textual order, so these basic shapers must stay above the
	/// composites that use them, or those would capture null. Radius 0.5 gives diameter 1, the same
	/// as SQUARE's width.
	/// </summary>
	public static PathShaper CIRCLE = PathShapes.Circle (0.5f, 1);
	/// <summary>
	/// Radius 0.1 with quality factor 0.4, so holes use fewer vertices than CIRCLE.
	/// </summary>
	public static PathShaper HOLE = PathShapes.Circle (0.1f, 0.4f);
	public static PathShaper SQUARE = PathShapes.Square ();
	public static PathShaper SQUARE_ROUND = PathShapes.RoundSquare ();
	/// <summary>
	/// Width 2, so half width 1, larger than the 0.5-radius cutouts in the panels below.
	/// </summary>
	public static PathShaper SQUARE_2 = PathShapes.Square (2);
	public static PathShaper NO_EDGE = PathShapes.NoEdge ();
	public static PathShaper ARC = PathShapes.EdgeArc ();
	public static PathShaper SQUARE180 = PathShapes.EdgeSquare180 ();

	public static Shaper DISC = new SolidObjectShaper (CIRCLE, ARC);
	/// <summary>
	/// Inner outline HOLE, outer CIRCLE, ARC edge profile.
	/// </summary>
	public static Shaper RING = new HoledObjectShaper (HOLE, CIRCLE, ARC);

	public static Shaper CUBE = new SolidObjectShaper (SQUARE, ARC);

	public static Shaper DIAMOND = new SolidObjectShaper (PathShapes.NAngle (4, 0.5f), ARC);
	public static Shaper TRIANGLE = new SolidObjectShaper (PathShapes.NAngle (3, 0.5f), ARC);
	public static Shaper OCTAGON = new SolidObjectShaper (PathShapes.NAngle (8, 0.5f), ARC);

	public static Shaper CUBE_ROUND = new SolidObjectShaper (SQUARE_ROUND, NO_EDGE);
	/// <summary>
	/// Same rounded square with the four-point 180-degree profile instead of no edge.
	/// </summary>
	public static Shaper CUBE_ROUND_BELEVEDED = new SolidObjectShaper (SQUARE_ROUND, SQUARE180);

	public static Shaper COIN = new SolidObjectShaper (CIRCLE, SQUARE180);

	/// <summary>
	/// Cog radii alternate between 0.5 and 0.4; stars between 0.5 and 0.25.
	/// </summary>
	public static Shaper COG_20 = new SolidObjectShaper (PathShapes.Cog (20, 0.5f, 0.4f), ARC);
	public static Shaper STAR_5 = new SolidObjectShaper (PathShapes.Star (5, 0.5f, 0.25f), ARC);
	public static Shaper STAR_6 = new SolidObjectShaper (PathShapes.Star (6, 0.5f, 0.25f), ARC);
	public static Shaper STAR_7 = new SolidObjectShaper (PathShapes.Star (7, 0.5f, 0.25f), ARC);

	public static Shaper COG_20_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.Cog (20, 0.5f, 0.4f), ARC);
	public static Shaper TRIANGLE_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.NAngle (3, 0.5f), ARC);
	public static Shaper SQUARE_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.Square (), ARC);
	public static Shaper DIAMOND_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.NAngle (4, 0.5f), ARC);
	public static Shaper OCTAGON_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.NAngle (8, 0.5f), ARC);
	public static Shaper STAR_5_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.Star (5, 0.5f, 0.25f), ARC);
	public static Shaper STAR_6_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.Star (6, 0.5f, 0.25f), ARC);
	public static Shaper STAR_7_WITH_HOLE = new HoledObjectShaper (HOLE, PathShapes.Star (7, 0.5f, 0.25f), ARC);

	/// <summary>
	/// The middle outline, a 20-sided polygon of radius 0.7, lies between the cog and the square,
	/// so each lid is built as two rings.
	/// </summary>
	public static Shaper PANEL_WITH_COG20 = new HoledObjectShaper (PathShapes.Cog (20, 0.5f, 0.4f), SQUARE_2, ARC,
		PathShapes.NAngle (20, 0.7f));
	public static Shaper PANEL_WITH_STAR = new HoledObjectShaper (PathShapes.Star (5, 0.5f, 0.25f), SQUARE_2, ARC);
	/// <summary>
	/// Start angle 30 puts the vertices at 30, 150 and 270 degrees.
	/// </summary>
	public static Shaper PANEL_WITH_TRIANGLE = new HoledObjectShaper (PathShapes.NAngle (3, 0.5f, 30), SQUARE_2, ARC);

	/// <summary>
	/// The start angle turns the rounded half in 90-degree steps; the three groups differ only in
	/// edge profile: ARC, NO_EDGE or SQUARE180.
	/// </summary>
	public static Shaper ROUND_END_NORTH = new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 0), ARC);
	public static Shaper ROUND_END_EAST =  new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 90), ARC);
	public static Shaper ROUND_END_SOUTH = new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 180), ARC);
	public static Shaper ROUND_END_WEST =  new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 270), ARC);

	public static Shaper ROUND_END_NORTH_SHARP = new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 0), NO_EDGE);
	public static Shaper ROUND_END_EAST_SHARP =  new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 90), NO_EDGE);
	public static Shaper ROUND_END_SOUTH_SHARP = new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 180), NO_EDGE);
	public static Shaper ROUND_END_WEST_SHARP =  new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 270), NO_EDGE);

	public static Shaper ROUND_END_NORTH_BELEWEL = new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 0), SQUARE180);
	public static Shaper ROUND_END_EAST_BELEWEL =  new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 90), SQUARE180);
	public static Shaper ROUND_END_SOUTH_BELEWEL = new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 180), SQUARE180);
	public static Shaper ROUND_END_WEST_BELEWEL =  new SolidObjectShaper (PathShapes.RoundEndedSquare (1, 270), SQUARE180);
}
}
