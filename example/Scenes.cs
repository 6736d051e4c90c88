/*
 * Builds, in code, the objects that the engine runs for one of three scenes: the full game, a
 * screenshot layout, or a gallery of shape meshes. Each builder starts with Engine.Reset, which
 * calls OnDestroy on the old objects and clears them, so only one scene exists at a time. Template
 * objects are deactivated, and Engine neither updates nor lists inactive objects. Only Build
 * returns a GameScene; its towers array is what the command loop needs for mouse commands.
 */
using System.Reflection;
using com.garlebex.shapes;
using OnePF;
using UnityEngine;

/// <summary>
/// The game's scene as the engine would load it, built in code.
/// </summary>
public class GameScene
{
	public GameController game;
	public GameObject hint;
	public GUIText debugText;
	/// <summary>
	/// Filled by Build's loop with Tower0 to Tower2; the other builders leave no GameScene to hold
	/// towers.
	/// </summary>
	public GameObject[] towers = new GameObject[3];

	public static GameScene Build()
	{
		Engine.Reset();
		GameScene scene = new GameScene();
		GameObject controller = new GameObject("GameController") { tag = "GameController" };
		GameController game = scene.game = controller.AddComponent<GameController>();
		controller.AddComponent<IAP>();

		// An inactive template: the disc scripts added to it do not run, and Engine.Screen does
		// not show its mesh.
		game.templateDisc = Inactive("Disc");
		game.templateDisc.AddComponent<MeshFilter>();
		game.templateDisc.AddComponent<MeshRenderer>();
		game.templateDisc.AddComponent<AudioSource>();
		DiscMeshBuilder builder = game.templateDisc.AddComponent<DiscMeshBuilder>();
		builder.innerRadius = 0.15f;
		builder.outerRadius = 0.9f;
		game.templateDisc.AddComponent<DiscController>();
		game.discs = new GameObject("Discs");

		game.hint = scene.hint = Inactive("Hint");
		scene.hint.AddComponent<MeshFilter>();
		scene.hint.AddComponent<MeshRenderer>();
		scene.hint.AddComponent<ArrowMesh>();

		game.error = new GameObject("Error").AddComponent<AudioSource>();
		game.gameMusic = new GameObject("GameMusic").AddComponent<AudioSource>();
		game.victoryMusic = new GameObject("VictoryMusic").AddComponent<AudioSource>();
		// Empty texts are skipped by Engine.Screen, so only the title shows until a script fills
		// the others.
		game.scoreText = Text("ScoreText", "");
		game.highscoreText = Text("HighscoreText", "");
		game.winText = Text("WinText", "");
		game.gameTitleText = Text("GameTitleText", "Tower of Hanoi");
		game.guifont = new Font();

		GameObject main = new GameObject("Main Camera");
		main.transform.position = new Vector3(0, 4, -8);
		main.AddComponent<Camera>();
		game.cameraControl = main.AddComponent<CameraController>();
		// Both extra cameras start disabled, so Engine.Screen lists only the main camera until a
		// script enables one.
		game.cameraControl.mobileCamera = OffCamera("Mobile Camera", new Vector3(0, 3, -6));
		game.cameraControl.overviewCamera = OffCamera("Overview Camera", new Vector3(0, 8, -3));

		for (int i = 0; i < 3; i++) {
			scene.towers[i] = new GameObject("Tower" + i);
			// i * 2 - 2 places the towers at x = -2, 0 and 2.
			scene.towers[i].transform.position = new Vector3(i * 2 - 2, 0, 0);
			// Each tower gets its index, which mouse commands address by the same number.
			scene.towers[i].AddComponent<ColliderClick>().towerIndex = i;
		}

		GameObject debug = new GameObject("DebugText") { tag = "DebugText" };
		scene.debugText = debug.AddComponent<GUIText>();
		debug.AddComponent<DebugText>();
		// Its Update delivers the billing answers queued by OpenIAB, so without this object no
		// store event would reach the game.
		new GameObject("OpenIABEventManager").AddComponent<OpenIABEventManager>();
		return scene;
	}

	/// <summary>
	/// The screenshot scene: PopulateScreenshot stacks discs made from its template.
	/// </summary>
	public static void BuildScreenshot()
	{
		Engine.Reset();
		GameObject template = Inactive("Disc");
		template.AddComponent<MeshFilter>();
		template.AddComponent<MeshRenderer>();
		DiscMesh mesh = template.AddComponent<DiscMesh>();
		mesh.innerRadius = 0.15f;
		mesh.outerRadius = 0.9f;
		PopulateScreenshot populate = new GameObject("Screenshot").AddComponent<PopulateScreenshot>();
		populate.templateDisc = template;
		populate.discs = new GameObject("Discs");
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 2, -5);
	}

	/// <summary>
	/// The shapes library's example: an object for each Shapes preset, and a RoundEdgeDiscMesh.
	/// </summary>
	public static RoundEdgeDiscMesh BuildShapes()
	{
		Engine.Reset();
		MeshFactory factory = new MeshFactory();
		int n = 0;
		// Public fields of Shapes whose type is Shaper or derived from it are read as static
		// values with GetValue(null); other fields are skipped and do not advance n.
		foreach (FieldInfo field in typeof(Shapes).GetFields()) {
			if (!typeof(Shaper).IsAssignableFrom(field.FieldType)) continue;
			GameObject go = new GameObject(field.Name);
			// Eight objects per row, 1.5 apart: n = 10 gives x = 2 * 1.5 = 3 and z = 1 * 1.5 =
			// 1.5.
			go.transform.position = new Vector3(n % 8 * 1.5f, 0, n / 8 * 1.5f);
			go.AddComponent<MeshFilter>().mesh = factory.CreateMesh((Shaper)field.GetValue(null));
			go.AddComponent<MeshRenderer>();
			n++;
		}
		GameObject disc = new GameObject("RoundEdgeDisc");
		// z = -1.5 puts the disc one row in front of the gallery's first row at z = 0.
		disc.transform.position = new Vector3(0, 0, -1.5f);
		disc.AddComponent<MeshFilter>();
		disc.AddComponent<MeshRenderer>();
		RoundEdgeDiscMesh round = disc.AddComponent<RoundEdgeDiscMesh>();
		round.innerRadius = 0.2f;
		round.outerRadius = 0.5f;
		round.discRadius = 0.1f;
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(5, 6, -6);
		return round;
	}

	private static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		// Deactivated right after construction, so its scripts are never awakened or updated while
		// it stays inactive.
		go.SetActive(false);
		return go;
	}

	private static GUIText Text(string name, string text)
	{
		GameObject go = new GameObject(name);
		GUIText guiText = go.AddComponent<GUIText>();
		guiText.text = text;
		// ScaleToWidth is added after the text and size are set.
		guiText.fontSize = 20;
		go.AddComponent<ScaleToWidth>();
		return guiText;
	}

	private static Camera OffCamera(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		Camera camera = go.AddComponent<Camera>();
		// Disabled, so Engine.Screen omits this camera until something enables it.
		camera.enabled = false;
		return camera;
	}
}
