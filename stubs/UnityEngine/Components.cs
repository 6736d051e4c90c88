// Stand-in for the Unity engine (not Unity): assets, audio, cameras, meshes and the immediate-mode GUI.
// Nothing is drawn or heard: what would be is recorded, printed, or listed by Engine.Screen.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Material : Object { }
	public class Texture2D : Object { }
	public class Font : Object { }
	public class AudioClip : Object { }

	public enum PrimitiveType { Quad }

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
	}

	/// <summary>
	/// Records what plays; a line tells each Play and Stop.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float time;

		public void Play()
		{
			Debug.Log("Audio " + name + " plays" + (clip == null ? "" : " " + clip.name));
		}

		public void Stop()
		{
			Debug.Log("Audio " + name + " stops");
		}
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public int fontSize;
		public Vector2 pixelOffset;
	}

	public class GUISkin
	{
		public Font font;
	}

	/// <summary>
	/// Each OnGUI pass records what it draws. Button returns true in the frame the host clicked the
	/// first button whose label starts with the clicked text.
	/// </summary>
	public static class GUI
	{
		public static Matrix4x4 matrix;
		public static GUISkin skin = new GUISkin();
		internal static List<string> drawn = new List<string>();
		internal static Dictionary<string, Rect> buttons = new Dictionary<string, Rect>();
		internal static string click;
		internal static bool clicked;

		public static void Box(Rect position, string text)
		{
			drawn.Add("Box " + text);
		}

		public static void Label(Rect position, string text)
		{
			drawn.Add("Label " + text);
		}

		public static bool Button(Rect position, string text)
		{
			drawn.Add("Button " + text);
			buttons[text] = position;
			if (click == null || !text.StartsWith(click)) return false;
			click = null;
			clicked = true;
			return true;
		}
	}

	/// <summary>
	/// Loads the blank placeholders under Resources/ beside the program; a path with no file gives
	/// null.
	/// </summary>
	public static class Resources
	{
		private static Dictionary<string, Type> types = new Dictionary<string, Type> {
			{ ".mat", typeof(Material) }, { ".wav", typeof(AudioClip) }
		};

		public static Object Load(string path, Type type)
		{
			string folder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", System.IO.Path.GetDirectoryName(path));
			string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, System.IO.Path.GetFileName(path) + ".*") : new string[0];
			if (files.Length == 0) return null;
			Object asset = (Object)Activator.CreateInstance(type ?? types[System.IO.Path.GetExtension(files[0])]);
			asset.name = System.IO.Path.GetFileName(path);
			return asset;
		}

		public static Object Load(string path)
		{
			return Load(path, null);
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}
	}
}
