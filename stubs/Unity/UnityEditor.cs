// Stand-in for the Unity Editor: the UnityEditor members that src/Tools.cs and the example call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnityEditor
{
	/// <summary>
	/// Unlike Unity's MenuItem, which also keeps the validate flag and the priority, this stub
	/// keeps only the menu path and ignores the other two arguments.
	/// </summary>
	public class InitializeOnLoadAttribute : Attribute
	{
	}

	public class MenuItem : Attribute
	{
		public string menuItem;

		public MenuItem(string itemName, bool isValidateFunction, int priority)
		{
			menuItem = itemName;
		}
	}

	public static class EditorApplication
	{
		public delegate void CallbackFunction();
		public static CallbackFunction update;
	}

	// Keeps "key=value" lines in a file of the working folder, which plays the project folder.
	public static class EditorPrefs
	{
		private const string FileName = "EditorPrefs.txt";

		public static bool GetBool(string key, bool defaultValue)
		{
			string line = Lines().FirstOrDefault(l => l.StartsWith(key + "="));
			return line == null ? defaultValue : bool.Parse(line.Substring(key.Length + 1));
		}

		public static void SetBool(string key, bool value)
		{
			List<string> lines = Lines().Where(l => !l.StartsWith(key + "=")).ToList();
			lines.Add(key + "=" + value);
			File.WriteAllLines(FileName, lines);
		}

		private static string[] Lines()
		{
			return File.Exists(FileName) ? File.ReadAllLines(FileName) : new string[0];
		}
	}

	public static class AssetDatabase
	{
		// Loads the PNG at a path relative to the working folder.
		public static UnityEngine.Object LoadAssetAtPath(string assetPath, Type type)
		{
			// The requested type is ignored and the result is always a Texture2D or null, whereas
			// Unity returns an asset of the requested type.
			Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
			return File.Exists(assetPath) && texture.LoadImage(File.ReadAllBytes(assetPath)) ? texture : null;
		}
	}

	public static class EditorGUIUtility
	{
		public static Texture2D whiteTexture = new Texture2D(4, 4, TextureFormat.ARGB32, false);
		public static bool isProSkin;
	}

	public static class EditorStyles
	{
		public static GUIStyle label = new GUIStyle(), largeLabel = new GUIStyle(), miniButton = new GUIStyle(), miniLabel = new GUIStyle();
	}

	public static class EditorGUILayout
	{
		public static void BeginHorizontal()
		{
			GUILayout.BeginHorizontal();
		}

		public static void EndHorizontal()
		{
			GUILayout.EndHorizontal();
		}

		public static void LabelField(GUIContent label, GUIStyle style)
		{
			Event.Draw("Label: " + (label.image == null ? "" : "image " + label.image.width + "x" + label.image.height + ", ") + label.text);
		}
	}

	public class EditorWindow : ScriptableObject
	{
		// The open windows, in the order they opened.
		public static readonly List<EditorWindow> OpenWindows = new List<EditorWindow>();
		public string title;
		public Vector2 minSize;
		public Vector2 maxSize;

		public static T GetWindow<T>(bool utility, string title) where T : EditorWindow, new()
		{
			T window = OpenWindows.OfType<T>().FirstOrDefault();
			if (window == null)
			{
				window = new T();
				OpenWindows.Add(window);
				window.Call("OnEnable");
			}
			window.title = title;
			return window;
		}

		// Runs the window's OnGUI for one event.
		public void SendEvent(Event e)
		{
			Event.current = e;
			Call("OnGUI");
		}

		public void Close()
		{
			Call("OnDisable");
			OpenWindows.Remove(this);
		}

		private void Call(string message)
		{
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
		}
	}
}
