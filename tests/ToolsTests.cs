using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in's Event.current, GUI.color and the console are shared by all tests.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenveNor.Tests
{
	public class ToolsTests
	{
		// Runs draw during an event of the given type and gives what it wrote to standard output.
		private static string Output(EventType type, Action draw)
		{
			// A fresh event gives each call its own event type and restarts button numbering at 1.
			Event.current = new Event { type = type };
			StringWriter output = new StringWriter();
			TextWriter console = Console.Out;
			Console.SetOut(output);
			try
			{
				draw();
			}
			finally
			{
				// Restoring in finally keeps a throwing draw from leaving later tests writing into
				// this discarded writer.
				Console.SetOut(console);
			}
			return output.ToString();
		}

		#region /* Resource loading */

		[Fact]
		public void LoadsEmbeddedTextureAtItsOwnSizeAndEmbeddedText()
		{
			// The 4x4 size passed in is replaced by the PNG header size, so 501x56 proves the size
			// comes from the embedded image.
			Texture2D header = Tools.LoadDllTexture("header_matcap.png", 4, 4);

			Assert.Equal(501, header.width);
			Assert.Equal(56, header.height);
			Assert.Equal(HideFlags.HideAndDontSave, header.hideFlags);
			Assert.Equal(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "LANVODOR_OtherAssets.txt")), Tools.LoadDllText("LANVODOR_OtherAssets.txt"));
		}

		[Fact]
		public void UnknownResourceGivesNullAndLogsItsName()
		{
			StringWriter error = new StringWriter();
			TextWriter console = Console.Error;
			Console.SetError(error);
			try
			{
				Assert.Null(Tools.LoadDllTexture("missing.png", 4, 4));
				Assert.Null(Tools.LoadDllText("missing.txt"));
			}
			finally
			{
				Console.SetError(console);
			}

			Assert.Equal("Invalid Dll Resource Name: missing.png\nInvalid Dll Resource Name: missing.txt\n", error.ToString());
		}

		#endregion

		#region /* GUI helpers */

		[Fact]
		public void StylesAreMadeOnceAndSeparatorDrawsTheSkinsTwoLines()
		{
			Assert.Same(Tools.LineStyle, Tools.LineStyle);
			Assert.Same(Tools.RichTextLabel, Tools.RichTextLabel);
			Assert.Same(Tools.RichTextLabelLarge, Tools.RichTextLabelLarge);
			Assert.Same(Tools.RichTextButton, Tools.RichTextButton);
			Assert.Same(Tools.RoundBoxStyle, Tools.RoundBoxStyle);
			Assert.Same(Tools.RichTextHelpBox, Tools.RichTextHelpBox);
			Assert.Same(Tools.HelpIcon, Tools.HelpIcon);
			Assert.Equal(16, Tools.RoundBoxStyle.normal.background.width);
			Assert.Equal(25, Tools.HelpIcon.height);

			// GUI.color is white here, so the two printed colours are the separator's own line
			// colours, not tinted ones.
			Assert.Equal("Draw: RGBA(0.44, 0.44, 0.44, 1.00)\nDraw: RGBA(0.88, 0.88, 0.88, 1.00)\n", Output(EventType.Repaint, () => Tools.Separator()));
		}

		[Fact]
		public void GUILineDrawsOnlyOnRepaintTintedByTheGuiColorWhichItRestores()
		{
			GUI.color = new Color(0.5f, 0.5f, 0.5f);
			try
			{
				Assert.Equal("", Output(EventType.Layout, () => Tools.GUILine(new Color(0.5f, 1, 1))));
				// The line colour is multiplied by GUI.color: (0.5, 1, 1) times (0.5, 0.5, 0.5)
				// gives (0.25, 0.50, 0.50), with alpha 1 times 1.
				Assert.Equal("Draw: RGBA(0.25, 0.50, 0.50, 1.00)\n", Output(EventType.Repaint, () => Tools.GUILine(new Color(0.5f, 1, 1))));
				// Still 0.5 after drawing, so GUILine put back the GUI colour it changed for the
				// tint.
				Assert.Equal(0.5f, GUI.color.r);
			}
			finally
			{
				// GUI.color is static and shared, so it is reset to white for the separator test's
				// expected colours.
				GUI.color = new Color(1, 1, 1);
			}
		}

		#endregion
	}
}
