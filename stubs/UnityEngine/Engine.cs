// Stand-in for the Unity engine's player loop (not Unity): one static scene whose scripts' own methods
// are called by reflection, frame by frame, with the host's input. A host program builds the scene
// in code and drives it through this class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static HashSet<GameObject> destroying = new HashSet<GameObject>();
		internal static bool quitRequested;
		private static List<Routine> routines = new List<Routine>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		private class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public double resumeAt;
			public int resumeFrame;
		}

		/// <summary>
		/// True once a script called Application.Quit.
		/// </summary>
		public static bool QuitRequested { get { return quitRequested; } }

		/// <summary>
		/// Empties the scene, as at a new start, and reads PlayerPrefs from its file.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) {
				CallAll(go, "OnDestroy");
			}
			objects.Clear();
			destroying.Clear();
			routines.Clear();
			Input.released.Clear();
			GUI.drawn.Clear();
			GUI.click = null;
			Time.now = 0;
			Time.frameCount = 0;
			Application.targetFrameRate = -1;
			quitRequested = false;
			PlayerPrefs.Load();
		}

		/// <summary>
		/// One frame: Start for scripts that have not started, Update, coroutines, LateUpdate,
		/// OnGUI, then the objects destroyed in the frame go, and the frame's input ends.
		/// </summary>
		public static void Frame()
		{
			Time.frameCount++;
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started) {
					b.started = true;
					Call(b, "Start");
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started) Call(b, "Update");
			}
			foreach (Routine r in routines.ToArray()) {
				if (r.owner.gameObject.destroyed) {
					routines.Remove(r);
				} else if (r.owner.gameObject.activeInHierarchy && Time.frameCount >= r.resumeFrame && Time.now >= r.resumeAt - 1e-6) {
					if (!Step(r)) routines.Remove(r);
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started) Call(b, "LateUpdate");
			}
			GUI.drawn.Clear();
			GUI.buttons.Clear();
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started) Call(b, "OnGUI");
			}
			foreach (GameObject go in destroying) {
				Remove(go);
			}
			destroying.Clear();
			Input.released.Clear();
			Input.mousePosition = Vector3.zero;
			GUI.click = null;
			Time.now += Time.deltaTime;
		}

		/// <summary>
		/// Runs frames until the given game time has passed or a script quits.
		/// </summary>
		public static void Run(float seconds)
		{
			double end = Time.now + seconds - 1e-6;
			while (Time.now < end && !quitRequested) {
				Frame();
			}
		}

		/// <summary>
		/// The host releases a key: Input.GetKeyUp sees it in the next frame, which runs now.
		/// </summary>
		public static void Release(KeyCode key)
		{
			Input.released.Add(key);
			Frame();
		}

		/// <summary>
		/// Clicks the GUI button whose label starts with the text, which is also a mouse release
		/// over the button as the last frame drew it (the GUI's scale is 1 on this 1600x1200
		/// screen). Returns false when no such button was drawn in that frame.
		/// </summary>
		public static bool Click(string label)
		{
			foreach (KeyValuePair<string, Rect> b in GUI.buttons) {
				if (!b.Key.StartsWith(label)) continue;
				Input.mousePosition = new Vector3(b.Value.x + b.Value.width / 2, UnityEngine.Screen.height - b.Value.y - b.Value.height / 2, 0);
				break;
			}
			GUI.click = label;
			GUI.clicked = false;
			Input.released.Add(KeyCode.Mouse0);
			Frame();
			return GUI.clicked;
		}

		public static void Pause(bool paused)
		{
			foreach (GameObject go in objects.ToArray()) {
				CallAll(go, "OnApplicationPause", paused);
			}
		}

		/// <summary>
		/// OnApplicationQuit for every script, then PlayerPrefs is written.
		/// </summary>
		public static void Quit()
		{
			foreach (GameObject go in objects.ToArray()) {
				CallAll(go, "OnApplicationQuit");
			}
			PlayerPrefs.Save();
		}

		/// <summary>
		/// What the screen shows: the last OnGUI pass, the enabled GUITexts, each active object with
		/// a mesh, and each enabled camera.
		/// </summary>
		public static string Screen()
		{
			StringBuilder sb = new StringBuilder("Screen:\n");
			foreach (string d in GUI.drawn) {
				sb.Append("  ").Append(d).Append('\n');
			}
			foreach (GameObject go in objects) {
				if (!go.activeInHierarchy) continue;
				GUIText text = go.GetComponent<GUIText>();
				if (text != null && text.enabled && text.text != "") {
					sb.Append("  Text ").Append(go.name).Append(": ").Append(text.text.Replace("\n", " | ")).Append('\n');
				}
				MeshFilter filter = go.GetComponent<MeshFilter>();
				if (filter != null && filter.mesh != null) {
					Bounds b = filter.mesh.bounds;
					Renderer renderer = go.GetComponent<Renderer>();
					sb.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  Mesh {0} at {1}: {2} vertices, x {3:F2}..{4:F2}{5}\n",
						go.name, go.transform.position, filter.mesh.vertices.Length, b.min.x, b.max.x,
						renderer == null || renderer.material == null ? "" : ", material " + renderer.material.name);
				}
				Camera camera = go.GetComponent<Camera>();
				if (camera != null && camera.enabled) {
					sb.Append("  Camera ").Append(go.name).Append(" at ").Append(go.transform.position).Append('\n');
				}
			}
			return sb.ToString();
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r)) routines.Add(r);
		}

		private static bool Step(Routine r)
		{
			if (!r.body.MoveNext()) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			r.resumeAt = Time.now + (wait == null ? 0 : wait.seconds);
			r.resumeFrame = Time.frameCount + 1;
			return true;
		}

		/// <summary>
		/// Awake, once, for each script of an object that is active in the scene, and its children.
		/// </summary>
		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.awake) {
					b.awake = true;
					Call(b, "Awake");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				Awaken(child.gameObject);
			}
		}

		private static void Remove(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) {
				Remove(child.gameObject);
			}
			CallAll(go, "OnDestroy");
			go.destroyed = true;
			objects.Remove(go);
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray()) {
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b.enabled && b.awake) list.Add(b);
				}
			}
			return list;
		}

		private static void CallAll(GameObject go, string name, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.awake) Call(b, name, args);
			}
		}

		/// <summary>
		/// Calls the component's own method of that name, if it has one; an exception is logged, as
		/// the engine does, and the frame goes on.
		/// </summary>
		internal static void Call(Component c, string name, params object[] args)
		{
			string key = c.GetType().FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				method = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
					Array.ConvertAll(args, a => a.GetType()), null);
				methods[key] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}
	}
}
