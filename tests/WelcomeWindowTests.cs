using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace RenveNor.Tests
{
	// Run() starts the built example: one run is one editor session in a project folder.
	public class WelcomeWindowTests : IDisposable
	{
		private const string MenuPath = "Window/LANVODOR Assets/Welcome Screens/MatCap Shaders Pack";
		private const string WindowLine = "Window: LANVODOR Assets: Welcome to MatCap Shaders Pack, min 501x540, max 501x540\n";
		/// <summary>
		/// xUnit builds a new instance for every test, so each test gets a fresh empty folder,
		/// which Dispose deletes.
		/// </summary>
		private readonly string _ProjectFolder = Directory.CreateTempSubdirectory().FullName;

		private string Run(params string[] args)
		{
			ProcessStartInfo start = new ProcessStartInfo("dotnet") { WorkingDirectory = _ProjectFolder, RedirectStandardOutput = true };
			start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
			args.ToList().ForEach(start.ArgumentList.Add);
			using (Process process = Process.Start(start))
			{
				// Reading all output before WaitForExit keeps a full output pipe from blocking the
				// child process.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				Assert.Equal(0, process.ExitCode);
				return output;
			}
		}

		public void Dispose()
		{
			Directory.Delete(_ProjectFolder, true);
		}

		[Fact]
		public void FirstLoadOpensTheWindowAndTheNextLoadNone()
		{
			Assert.StartsWith(WindowLine + "BeginHorizontal\nLabel: WELCOME TO\n", Run());
			// The first run leaves state in the project folder, so the second session opens no
			// window and prints nothing.
			Assert.Equal("", Run());
		}

		[Fact]
		public void MenuOpensTheFixedSizeWindowEvenWhenSeen()
		{
			Run();
			// The first run has already shown the window, yet the menu item still opens it.
			Assert.StartsWith(WindowLine, Run("--menu", MenuPath));
		}

		[Fact]
		public void WindowDrawsItsPartsAndEveryOtherAssetSixToARow()
		{
			string output = Run();
			string[] tooltips = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "LANVODOR_OtherAssets.txt"))
				.Where(l => l.StartsWith("tooltip:")).Select(l => l.Substring(8).Trim().Replace("|", "\n")).ToArray();
			string noIcon = "Height fog in boxes and spheres";

			Assert.Contains("Texture: 501x56\n", output);
			Assert.Contains("Rate/Review", output);
			Assert.Contains("Label: <b>Other LANVODOR Assets:</b>\n", output);
			Assert.Contains("more assets on", output);
			Assert.Contains("Label: image 25x25,    Please consider", output);
			Assert.Equal(7, tooltips.Length);
			Assert.All(tooltips.Where(t => t != noIcon), t => Assert.Contains(": image, " + t + "\n", output));
			// The asset without an icon gets no thumbnail button, so its tooltip appears nowhere
			// in the output.
			Assert.DoesNotContain(noIcon, output);
			Assert.Equal(7, Regex.Matches(output, ": Web Demo\n").Count);
			// The row break occurs once, so the split gives two pieces: six Asset Store buttons in
			// the first row and one in the second, which makes the seven assets.
			string[] rows = output.Split("EndHorizontal\nBeginHorizontal\nBox");
			Assert.Equal(2, rows.Length);
			Assert.Equal(6, Regex.Matches(rows[0], ": Asset Store\n").Count);
			Assert.Single(Regex.Matches(rows[1], ": Asset Store\n"));
		}

		[Fact]
		public void WindowLoadsNoNewTextureOnLaterEvents()
		{
			WelcomeWindow_MatCap window = EditorWindow.GetWindow<WelcomeWindow_MatCap>(true, "");
			window.SendEvent(new UnityEngine.Event { type = EventType.Layout });
			int textures = Resources.FindObjectsOfTypeAll<Texture2D>().Length;
			window.SendEvent(new UnityEngine.Event { type = EventType.Repaint });
			window.SendEvent(new UnityEngine.Event { type = EventType.Layout });

			Assert.Equal(textures, Resources.FindObjectsOfTypeAll<Texture2D>().Length);
		}

		[Fact]
		public void ButtonsOpenTheirAddresses()
		{
			string output = Run("--menu", MenuPath, "--click", "2");
			// Button numbers follow draw order, so the thumbnail's number is read from this run's
			// output and then used as the click target in the second run.
			string thumbnail = Regex.Match(output, @"Button (\d+): image, Snow that settles").Groups[1].Value;

			Assert.Contains("Button 2: <color=#256397><b>LANVODOR Assets FAQ", output);
			// The click comes on the MouseUp event, after Layout and Repaint have printed, so the
			// opened address is the last line.
			Assert.EndsWith("\nOpenURL: http://www.shaderstudio.example/faq/?ref=welcome\n", output);
			Assert.EndsWith("\nOpenURL: http://www.shaderstudio.example/unity/assets/snow-layer?ref=welcome\n", Run("--menu", MenuPath, "--click", thumbnail));
		}
	}
}
