/*
 * Reads images and text embedded in the compiled assembly, builds cached editor GUI styles, and
 * uses both in a welcome window that opens once. Embedded data goes from LoadDllResource through
 * ReadToEnd into LoadDllTexture or LoadDllText. Styles and icons are built on first access into
 * static fields and reused after that. The window's static constructor reads a boolean from
 * EditorPrefs and, if it is unset, opens the window on the next editor update; disabling the
 * window stores the flag. While enabled, the window parses an embedded text list into asset tiles
 * that load their own icons, and OnGUI draws help text, link buttons and those tiles in rows of
 * six.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEditor;

namespace RenveNor
{
	/// <summary>
	/// Holds only static members, so every cached style and texture is shared by all callers until
	/// the next domain reload.
	/// </summary>
	public class Tools
	{
		/// <summary>
		/// Each field stays null until the matching property below builds it on first access.
		/// </summary>
		private static GUIStyle _LineStyle;
		private static GUIStyle _RichTextLabel;
		private static GUIStyle _RichTextLabelLarge;
		private static GUIStyle _RichTextButton;
		private static GUIStyle _RoundBoxStyle;
		private static GUIStyle _RichTextHelpBox;
		private static Texture2D _HelpIcon;

		#region /* LoadDllTexture LoadDllText */

		public static Texture2D LoadDllTexture(string resourceName, int width, int height)
		{
			Stream stream = LoadDllResource(resourceName);
			
			if (stream == null)
			{
				return null;
			}

			// The width and height only size the initial texture; LoadImage resizes it to the
			// decoded image's own dimensions.
			Texture2D tex = new Texture2D(width, height, TextureFormat.ARGB32, false);
			tex.LoadImage(ReadToEnd(stream));

			if (tex == null)
			{
				Debug.LogError("Couldn't load texture for Dll resource: " + resourceName);
			}
			else
			{
				// HideAndDontSave keeps the texture out of saved scenes and out of unused-asset
				// unloading, so each call creates a texture that lives until destroyed; callers
				// therefore keep the result in a static field instead of reloading it.
				tex.hideFlags = HideFlags.HideAndDontSave;
			}

			return tex;
		}

		public static string LoadDllText(string resourceName)
		{
			Stream stream = LoadDllResource(resourceName);
			if (stream == null)
			{
				return null;
			}

			byte[] res = ReadToEnd(stream);
			// The bytes are decoded as UTF-8; a missing resource has already returned null above.
			string txt = Encoding.UTF8.GetString(res);
			
			if (txt == null)
			{
				Debug.LogError("Couldn't load text for Dll resource: " + resourceName);
			}

			return txt;
		}

		private static Stream LoadDllResource(string resourceName)
		{
			// The manifest name is the fixed prefix plus the file name, matching the ResourcesPath
			// constant in the welcome window; changing one string without the other makes every
			// lookup return null and log this error.
			Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("QuadeVel.Resources."+resourceName);
			if (stream == null)
			{
				Debug.LogError("Invalid Dll Resource Name: " + resourceName);
			}
			return stream;
		}

		/// <summary>
		/// Reads the whole stream into an exactly sized array, growing the buffer by doubling. For
		/// 5000 bytes: reads fill 4096, the probe byte makes 4097 in an 8192 buffer, the next read
		/// adds 903, a zero-byte read ends the loop, and 5000 bytes are copied out.
		/// </summary>
		private static byte[] ReadToEnd(System.IO.Stream stream)
		{
			long originalPosition = stream.Position;
			stream.Position = 0;
			
			try
			{
				byte[] readBuffer = new byte[4096];
				
				int totalBytesRead = 0;
				int bytesRead;
				
				// Each Read writes after the bytes already stored and may return fewer than asked,
				// so the loop runs until Read returns 0.
				while ((bytesRead = stream.Read(readBuffer, totalBytesRead, readBuffer.Length - totalBytesRead)) > 0)
				{
					totalBytesRead += bytesRead;
					
					if (totalBytesRead == readBuffer.Length)
					{
						// A full buffer is probed with one extra byte so it only grows when data
						// remains; for exactly 4096 bytes the probe returns -1, the next Read asks
						// for 0 bytes and returns 0, and the buffer is returned without a copy.
						int lastByte = stream.ReadByte();
						if (lastByte != -1)
						{
							byte[] buffer = new byte[readBuffer.Length * 2];
							Buffer.BlockCopy(readBuffer, 0, buffer, 0, readBuffer.Length);
							Buffer.SetByte(buffer, totalBytesRead, (byte)lastByte);
							readBuffer = buffer;
							totalBytesRead++;
						}
					}
				}
				
				byte[] buffer2 = readBuffer;
				if (readBuffer.Length != totalBytesRead)
				{
					buffer2 = new byte[totalBytesRead];
					Buffer.BlockCopy(readBuffer, 0, buffer2, 0, totalBytesRead);
				}
				return buffer2;
			}
			finally
			{
				// The position is restored and the stream is closed, so the caller cannot read the
				// stream again after this call.
				stream.Position = originalPosition;
				stream.Close();
			}
		}

		#endregion

		#region /* STYLES */

		public static GUIStyle LineStyle
		{
			get
			{
				if (_LineStyle == null)
				{
					_LineStyle = new GUIStyle();
					// The white background lets GUILine tint the line to any color through
					// GUI.color.
					_LineStyle.normal.background = EditorGUIUtility.whiteTexture;
					_LineStyle.stretchWidth = false;
				}
				return _LineStyle;
			}
		}

		public static GUIStyle RichTextLabel
		{
			get
			{
				if (_RichTextLabel == null)
				{
					_RichTextLabel = new GUIStyle(EditorStyles.label);
					_RichTextLabel.wordWrap = true;
					_RichTextLabel.richText = true;
					_RichTextLabel.padding = new RectOffset(2,2,1,0);
				}
				return _RichTextLabel;
			}
		}

		public static GUIStyle RichTextLabelLarge
		{
			get
			{
				if (_RichTextLabelLarge == null)
				{
					_RichTextLabelLarge = new GUIStyle(EditorStyles.largeLabel);
					_RichTextLabelLarge.wordWrap = true;
					_RichTextLabelLarge.richText = true;
					_RichTextLabelLarge.stretchWidth = false;
				}
				return _RichTextLabelLarge;
			}
		}

		public static GUIStyle RichTextButton
		{
			get
			{
				if (_RichTextButton == null)
				{
					_RichTextButton = new GUIStyle("Button");
					_RichTextButton.wordWrap = true;
					_RichTextButton.richText = true;
				}
				return _RichTextButton;
			}
		}

		public static GUIStyle RoundBoxStyle
		{
			get
			{
				if (_RoundBoxStyle == null)
				{
					_RoundBoxStyle = new GUIStyle("Box");
					Texture2D backgroundTex = LoadDllTexture("ui_boxbackground.png", 16, 16);
					_RoundBoxStyle.normal.background = backgroundTex;
					// The 6-pixel border keeps the texture's corners unscaled when the box is
					// stretched to the 81x115 tile size.
					_RoundBoxStyle.border = new RectOffset(6,6,6,6);
				}
				return _RoundBoxStyle;
			}
		}

		public static GUIStyle RichTextHelpBox
		{
			get
			{
				if (_RichTextHelpBox == null)
				{
					_RichTextHelpBox = new GUIStyle("helpBox");
					// ImageLeft puts the help icon beside the text in the closing help box of the
					// welcome window.
					_RichTextHelpBox.imagePosition = ImagePosition.ImageLeft;
					_RichTextHelpBox.padding = new RectOffset(6,6,6,6);
					_RichTextHelpBox.richText = true;
				}
				return _RichTextHelpBox;
			}
		}

		public static Texture2D HelpIcon
		{
			get 
			{
				if (_HelpIcon == null)
				{
					// Cached because every LoadDllTexture call creates a new texture.
					_HelpIcon = LoadDllTexture("ui_helpicon.png", 25, 25);
				}
				return _HelpIcon;
			}
		}

		#endregion
		
		#region /* Separator() GUILine() */
		
		/// <summary>
		/// Draws two 1-pixel lines, dark then light, for an engraved look, with shades chosen for
		/// the current editor skin; each space is added only when it is positive.
		/// </summary>
		public static void Separator(float spaceBefore = 0, float spaceAfter = 4)
		{
			if (spaceBefore > 0)
			{
				GUILayout.Space(spaceBefore);
			}

			// Draw Line
			if (EditorGUIUtility.isProSkin)
			{
				GUILine(new Color(0.11f, 0.11f, 0.11f), 1, float.MaxValue);
				GUILine(new Color(0.33f, 0.33f, 0.33f), 1, float.MaxValue);
			}
			else
			{
				GUILine(new Color(0.44f, 0.44f, 0.44f), 1, float.MaxValue);
				GUILine(new Color(0.88f, 0.88f, 0.88f), 1, float.MaxValue);
			}

			if (spaceAfter > 0)
			{
				GUILayout.Space(spaceAfter);
			}
		}
		
		public static void GUILine(float height = 2f, float width = float.MaxValue)
		{
			GUILine(Color.black, height, width);
		}
		
		public static void GUILine(Color color, float height = 2f, float width = float.MaxValue)
		{
			// When width is float.MaxValue, the minimum width is 0 and the maximum is unbounded,
			// so the line fills the available width; any other width gives a fixed width. The rect
			// is reserved on every event so layout and repaint passes stay consistent.
			Rect position = GUILayoutUtility.GetRect(width == float.MaxValue ? 0f : width, width, height, height, LineStyle);
			// Only the repaint pass draws; other events just reserve the space.
			if (Event.current.type == EventType.Repaint)
			{
				Color orgColor = GUI.color;
				// Multiplying keeps any tint already set on GUI.color, and the original value is
				// restored right after drawing.
				GUI.color = orgColor * color;
				LineStyle.Draw(position, false, false, false, false);
				GUI.color = orgColor;
			}
		}
		
		#endregion
	}

	/// <summary>
	/// InitializeOnLoad runs the static constructor when the editor loads and after each script
	/// recompilation.
	/// </summary>
	[InitializeOnLoad]
	public class WelcomeWindow_MatCap : EditorWindow
	{
		/// <summary>
		/// Holds one entry parsed from the embedded asset list, with its icons and its button
		/// style.
		/// </summary>
		private class AssetData
		{
			public string name;
			public string tooltip;
			public string iconAsset;
			public string iconHoverAsset;
			public string assetStoreLink;
			public string webDemoLink;

			public Texture2D icon;
			public Texture2D iconHover;
			public GUIStyle iconStyle;

			/// <summary>
			/// Tries the embedded resources first and then a fixed folder under Assets for each
			/// icon; if no icon is found in either place, iconStyle stays null.
			/// </summary>
			public void LoadIcon()
			{
				if (string.IsNullOrEmpty(iconAsset))
				{
					return;
				}

				// Load separate images for Icon/IconHover
				if (!string.IsNullOrEmpty(iconAsset))
				{
					icon = Tools.LoadDllTexture(iconAsset, 75, 75);
				}

				if (!string.IsNullOrEmpty(iconHoverAsset))
				{
					iconHover = Tools.LoadDllTexture(iconHoverAsset, 75, 75); 
				}

				// If not found in resources, load locally
				if (icon == null)
				{
					icon = AssetDatabase.LoadAssetAtPath("Assets/LANVODOR Assets/Internal/"+iconAsset, typeof(Texture2D)) as Texture2D;
				}

				if (iconHover == null)
				{
					iconHover = AssetDatabase.LoadAssetAtPath("Assets/LANVODOR Assets/Internal/"+iconHoverAsset, typeof(Texture2D)) as Texture2D;
				}

				if (icon != null)
				{
					iconStyle = new GUIStyle();
					iconStyle.normal.background = icon;
					iconStyle.hover.background = icon;
					// The normal and hover states both show the icon, while pressed and focused
					// states show the hover image.
					iconStyle.active.background = iconHover;
					iconStyle.focused.background = iconHover;
					iconStyle.fixedWidth = 75;
					iconStyle.fixedHeight = 75;
				}
			}

			// Draw on window
			public void DrawAssetGUI()
			{
				// Reserves a tile 81 wide (75 plus 3 pixels each side) and 115 high: a 75-pixel
				// thumbnail and two 14-pixel buttons with 3-pixel gaps.
				Rect rawRect = GUILayoutUtility.GetRect(75+6, 115);
				
				// Box
				Color orgColor = GUI.color;
				GUI.color = EditorGUIUtility.isProSkin ? new Color(0.24f, 0.24f, 0.24f) : new Color(0.84f, 0.84f, 0.84f);
				GUI.Box(rawRect, "", Tools.RoundBoxStyle);
				GUI.color = orgColor;
				
				// Thumbnail
				Rect thumbRect = new Rect(rawRect.x+3, rawRect.y+3, 75, 75);
				// With no iconStyle the thumbnail button is not drawn. The thumbnail and Web Demo
				// buttons open the demo link, falling back to the store link when no demo is
				// given, and add a fixed referral query.
				if (iconStyle != null && GUI.Button(thumbRect, new GUIContent("", tooltip), iconStyle))
				{
					Application.OpenURL((string.IsNullOrEmpty(webDemoLink) ? assetStoreLink : webDemoLink)+"?ref=welcome");				
				}
				
				// demo link
				thumbRect = new Rect(rawRect.x+3, rawRect.y+75+6, 75, 14);
				if (GUI.Button(thumbRect, "Web Demo", EditorStyles.miniButton))
				{
					Application.OpenURL((string.IsNullOrEmpty(webDemoLink) ? assetStoreLink : webDemoLink)+"?ref=welcome");
				}
				
				// buy link
				thumbRect = new Rect(rawRect.x+3, thumbRect.y+thumbRect.height+3, 75, 14);
				if (GUI.Button(thumbRect, "Asset Store", EditorStyles.miniButton))
				{
					Application.OpenURL(assetStoreLink+"?ref=welcome");
				}
			}
		}
		
		/// <summary>
		/// The list is static, so every window instance shares it; it is refilled in OnEnable.
		/// </summary>
		private static List<AssetData> assetsDataList = new List<AssetData>();
		private static Texture2D headerTexture;
		private const string WindowTitle = "LANVODOR Assets: Welcome to MatCap Shaders Pack";

		private const string WindowPath = "Window/LANVODOR Assets/Welcome Screens/MatCap Shaders Pack";
		public const string ResourcesPath = "QuadeVel.Resources.";
		
		/// <summary>
		/// This EditorPrefs key is set to true once the window has been disabled, which stops the
		/// automatic opening.
		/// </summary>
		private const string EdPref_ScreenSeenKey = "QuadeVelSeen";
		private static bool EdPref_MatCapScreenSeen;

		#region /* Welcome screen initialization */

		[MenuItem(WindowPath, false, 1100)]
		public static void OpenWelcomeScreen()
		{
			var window = GetWindow<WelcomeWindow_MatCap>(true, WindowTitle);
			// Equal minimum and maximum sizes fix the utility window at 501x540, which matches the
			// header width.
			window.minSize = new Vector2(501, 540);
			window.maxSize = new Vector2(501, 540);
		}

		static WelcomeWindow_MatCap()
		{
			LoadEditorPrefs();
			
			if (!EdPref_ScreenSeen)
			{
				// Opening the window waits until the first editor update after load instead of
				// happening inside the static constructor.
				EditorApplication.update += ShowWelcomeScreen;
			}
		}

		private static void LoadEditorPrefs()
		{
			EdPref_ScreenSeen = EditorPrefs.GetBool(EdPref_ScreenSeenKey, false);
		}
		
		private static void SaveEditorPrefs()
		{
			EditorPrefs.SetBool(EdPref_ScreenSeenKey, EdPref_ScreenSeen);
		}

		private static void ShowWelcomeScreen()
		{
			// The handler unsubscribes itself first, so it opens the window once per subscription.
			EditorApplication.update -= ShowWelcomeScreen;
			OpenWelcomeScreen();
		}

		void OnEnable()
		{
			LoadAndProcessOtherAssetsData();
		}

		void OnDisable()
		{
			// Any disable, whether from closing or from a reload, marks the screen as seen and
			// saves the flag.
			EdPref_ScreenSeen = true;
			SaveEditorPrefs();
		}
		
		/// <summary>
		/// Parse "LANVODOR_OtherAssets.txt" resource file to load other assets information.
		/// </summary>
		private void LoadAndProcessOtherAssetsData()
		{
			// Clearing first keeps the shared static list from collecting duplicates when the
			// window is enabled again.
			assetsDataList.Clear();
			
			string srcData = Tools.LoadDllText("LANVODOR_OtherAssets.txt");
			
			if (string.IsNullOrEmpty(srcData))
			{
				return;
			}

			// Splitting on both line-ending styles and dropping empty entries makes blank lines
			// disappear before parsing.
			string[] list = srcData.Split(new []{"\r\n","\n"}, System.StringSplitOptions.RemoveEmptyEntries);
			
			for (int i = 0; i < list.Length; i++)
			{
				// A line starting with # opens a block only when it is exactly #ASSET; other #
				// lines and lines outside blocks are skipped.
				if (list[i].StartsWith("#"))
				{
					if (list[i] == "#ASSET")
					{
						AssetData ad = new AssetData();
						
						// Process elements
						i++;
						for (; i < list.Length && !list[i].StartsWith("#"); i++)
						{
							string k = list[i].Substring(0, list[i].IndexOf(":")).Trim().ToLower();
							string v = list[i].Substring(list[i].IndexOf(":")+1).Trim();

							switch (k)
							{
							case "name":
								ad.name = v;
								break;
							case "tooltip":
								// The | character in a tooltip becomes a line break.
								ad.tooltip = v.Replace("|", "\n");
								break;
							case "link":
								ad.assetStoreLink = v;
								break;
							case "demo":
								ad.webDemoLink = v;
								break;
							case "icon":
								ad.iconAsset = v;
								break;
							case "iconhover":
								ad.iconHoverAsset = v;
								break;
							}
						}
						
						ad.LoadIcon();
						
						// The inner loop stops on the next # line, and the decrement below lets
						// the outer loop's increment land on that line. For ["#ASSET","name:
						// A","#ASSET","name: B"], the inner loop stops at index 2 and i becomes 1,
						// so the outer loop then handles index 2.
						assetsDataList.Add(ad);
						
						// Return to top test item outside loop
						i--;
					}
				}
			}
		}

		private static bool EdPref_ScreenSeen
		{
			get { return EdPref_MatCapScreenSeen; }
			set { EdPref_MatCapScreenSeen = value; }
		}

		#endregion

		#region /* GUI Methods */

		/// <summary>
		/// Layout calls run top to bottom on every GUI event, so each Begin call must be matched by
		/// its End call in the same pass.
		/// </summary>
		private void OnGUI()
		{
			EditorGUILayout.BeginHorizontal();
			GUILayout.Label("WELCOME TO", EditorStyles.miniLabel);
			GUILayout.FlexibleSpace();				
			if (GUILayout.Button("LANVODOR Assets", EditorStyles.miniButton, GUILayout.ExpandWidth(false)))
			{
				Application.OpenURL("http://www.shaderstudio.example/unity?ref=welcome");				
			}
			EditorGUILayout.EndHorizontal();
			
			// Loaded on the first GUI event and kept, since each load makes a new texture.
			if (headerTexture == null)
			{
				headerTexture = Tools.LoadDllTexture("header_matcap.png", 501, 56);
			}
			if (headerTexture != null)
			{
				GUI.DrawTexture(GUILayoutUtility.GetRect(headerTexture.width, headerTexture.height), headerTexture);
			}
			
			Tools.Separator(4, 4);

			// The color tag is picked per skin so the heading stays readable on both dark and
			// light backgrounds.
			GUILayout.Label(((EditorGUIUtility.isProSkin ? "<color=#27abff>" : "<color=#256397>")+"<b>Quick Start:</b></color>"), Tools.RichTextLabelLarge);
			
			GUILayout.Space(6);

			GUILayout.Label("MatCaps allow you to define an <b>unlit shading model</b> with just <b>one texture</b>.\nAs such, there is <b>no lighting calculation</b> and shaders are <b>very fast</b>!", Tools.RichTextLabel);

			GUILayout.Space(10);

			GUILayout.Label(@"Find the shaders in the '<b>MatCap</b>' section in your materials.", Tools.RichTextLabel);
			GUILayout.Space(2);
			GUILayout.Label(@"<b>MatCap/Vertex/...</b> contains regular shaders and are very fast", Tools.RichTextLabel);
			GUILayout.Label(@"<b>MatCap/Bumped/...</b> contains shaders supporting normal maps, but are slower", Tools.RichTextLabel);
			
			GUILayout.Space(10);

			GUILayout.Label(@"See the <i>Readme</i> file for more information!", Tools.RichTextLabel);

			GUILayout.Space(10);

			GUILayout.BeginHorizontal();
			GUILayout.Space(8);
			if (GUILayout.Button(((EditorGUIUtility.isProSkin ? "<color=#27abff>" : "<color=#256397>")+"<b>LANVODOR Assets FAQ</b></color>\nshaderstudio.example/faq"), Tools.RichTextButton, GUILayout.Height(34)))
			{
				Application.OpenURL("http://www.shaderstudio.example/faq/?ref=welcome");
			}
			GUILayout.Space(8);
			if (GUILayout.Button(((EditorGUIUtility.isProSkin ? "<color=#27abff>" : "<color=#256397>")+"<b>E-Mail me</b></color>\nsupport@shaderstudio.example"), Tools.RichTextButton, GUILayout.Height(34)))
			{
				Application.OpenURL("mailto:support+unity@shaderstudio.example?body="+"Send me an email if you need help with the asset, or if you want to say hi! "+
				                    " Make sure you have read the asset readme file and seen the FAQ first! :)");	
			}
			GUILayout.Space(8);
			if (GUILayout.Button(((EditorGUIUtility.isProSkin ? "<color=#27abff>" : "<color=#256397>")+"<b>Rate/Review</b></color>\nOn the Asset Store"), Tools.RichTextButton, GUILayout.Height(34)))
			{
				Application.OpenURL("com.unity3d.kharma:content/8221");
			}
			GUILayout.Space(8);
			GUILayout.EndHorizontal();
			
			GUILayout.Space(8);

			Tools.Separator(4, 4);
			
			GUILayout.Label("<b>Other LANVODOR Assets:</b>", Tools.RichTextLabelLarge);
			
			GUILayout.Space(4);
			
			// After every sixth non-null tile the current row is closed and a new one opened, so
			// the horizontal groups stay balanced; null entries are neither drawn nor counted.
			int count = 0;
			GUILayout.BeginHorizontal();
			GUILayout.Space(3);
			foreach (var assetData in assetsDataList)
			{
				if (assetData != null)
				{
					assetData.DrawAssetGUI();
				
					GUILayout.Space(2);

					count++;
					if (count >= 6)
					{
						count = 0;
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
						GUILayout.Space(4);
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
					}
				}
			}
			// Closes whichever row is open last, including the empty row opened after a sixth
			// tile.
			GUILayout.EndHorizontal();
			
			EditorGUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("more assets on "+(EditorGUIUtility.isProSkin ? "<color=#27abff>" : "<color=#0040dd>")+"<b>www.shaderstudio.example/unity</b></color>", 
			           Tools.RichTextLabel, GUILayout.ExpandWidth(false)))
			{
				Application.OpenURL("http://www.shaderstudio.example/unity?ref=welcome");
			}
			EditorGUILayout.EndHorizontal();
			
			GUILayout.Space(4);
			// The leading spaces indent the text away from the help icon that RichTextHelpBox
			// places on the left.
			EditorGUILayout.LabelField(new GUIContent("   Please consider <b>leaving a review</b> or just <b>rating the assets</b> if you find them useful!\n"+
			                                          "   <b>Thanks!</b> :)\n\n"+
			                                          "   <i>This screen will only be automatically shown once, you can find it back in the <b>Window</b> menu!</i>",
			                                          Tools.HelpIcon), Tools.RichTextHelpBox);
		}

		#endregion
	}
}
