// Stand-in for the Unity Editor: the UnityEngine members that src/Tools.cs and the example call.
// Each IMGUI call that draws writes one line to standard output during a Repaint event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class Object
	{
		// Every object made; none is ever destroyed.
		internal static readonly List<Object> _Loaded = new List<Object>();
		public HideFlags hideFlags;

		public Object()
		{
			_Loaded.Add(this);
		}
	}

	public static class Resources
	{
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Object._Loaded.OfType<T>().ToArray();
		}
	}

	public class ScriptableObject : Object
	{
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		// Takes the size from the PNG header: big-endian width and height at bytes 16 and 20.
		public bool LoadImage(byte[] data)
		{
			// Unlike Unity's LoadImage, which also accepts JPG data and decodes the pixels into
			// the texture, this stub accepts only a PNG header and keeps no pixel data.
			if (data.Length < 24 || data[0] != 0x89 || Encoding.ASCII.GetString(data, 1, 3) != "PNG")
			{
				return false;
			}
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public enum TextureFormat { ARGB32 }
	public enum HideFlags { None, HideAndDontSave }
	public enum ImagePosition { ImageLeft }
	public enum EventType { Layout, Repaint, MouseUp }

	public class Event
	{
		public static Event current = new Event();
		public EventType type;
		// The number of the button that a MouseUp event clicks.
		public int clickedButton;
		private int _ButtonCount;

		internal static void Draw(string line)
		{
			if (current.type == EventType.Repaint)
			{
				Console.WriteLine(line);
			}
		}

		// Buttons are numbered in the order one pass draws them.
		internal static bool Button(string text)
		{
			int number = ++current._ButtonCount;
			Draw("Button " + number + ": " + text);
			return current.type == EventType.MouseUp && current.clickedButton == number;
		}
	}

	public static class Debug
	{
		public static void LogError(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public static class Application
	{
		public static void OpenURL(string url)
		{
			// Prints the address where Unity would open it in the system browser.
			Console.WriteLine("OpenURL: " + url);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1;
		}

		public static Color black
		{
			get { return new Color(0, 0, 0); }
		}

		public static Color operator *(Color x, Color y)
		{
			return new Color(x.r * y.r, x.g * y.g, x.b * y.b) { a = x.a * y.a };
		}

		public override string ToString()
		{
			return string.Format("RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}
	}

	public class GUIContent
	{
		public string text;
		public string tooltip;
		public Texture image;

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public bool stretchWidth, wordWrap, richText;
		public RectOffset padding, border;
		public ImagePosition imagePosition;
		public float fixedWidth, fixedHeight;

		public GUIStyle()
		{
		}

		public GUIStyle(string styleName)
		{
		}

		/// <summary>
		/// The body is empty, so nothing is copied from other, whereas Unity's copy constructor
		/// takes over all settings of the given style.
		/// </summary>
		public GUIStyle(GUIStyle other)
		{
		}

		public void Draw(Rect position, bool isHover, bool isActive, bool on, bool hasKeyboardFocus)
		{
			Event.Draw("Draw: " + GUI.color);
		}
	}

	public class GUILayoutOption
	{
	}

	public static class GUILayout
	{
		public static void Space(float pixels)
		{
		}

		public static void FlexibleSpace()
		{
		}

		public static void Label(string text, GUIStyle style)
		{
			Event.Draw("Label: " + text);
		}

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			return Event.Button(text);
		}

		public static void BeginHorizontal()
		{
			Event.Draw("BeginHorizontal");
		}

		public static void EndHorizontal()
		{
			Event.Draw("EndHorizontal");
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption ExpandWidth(bool expand)
		{
			return new GUILayoutOption();
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetRect(float width, float height)
		{
			return new Rect(0, 0, width, height);
		}

		public static Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style)
		{
			// Always returns a rect at 0,0 sized by the minimums, whereas Unity places the rect in
			// the current layout group and can stretch it between minimum and maximum.
			return new Rect(0, 0, minWidth, minHeight);
		}
	}

	public static class GUI
	{
		public static Color color = new Color(1, 1, 1);

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Event.Draw("Box: " + text);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return Event.Button("image, " + content.tooltip);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return Event.Button(text);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Event.Draw("Texture: " + image.width + "x" + image.height);
		}
	}
}
