// Does the Unity Editor's part of one editor session, with the working folder as the project folder:
// loads the extension, ticks once, opens a menu item, draws each open window (and clicks one of its
// buttons), then closes it. Usage: Example [--menu "<path>"] [--click N]
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEditor;
using UnityEngine;

namespace RenveNor.Example
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Type[] types = typeof(Tools).Assembly.GetTypes();
			foreach (Type type in types.Where(t => t.IsDefined(typeof(InitializeOnLoadAttribute), false)))
			{
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			}
			EditorApplication.update?.Invoke();

			int menu = Array.IndexOf(args, "--menu");
			if (menu >= 0)
			{
				MethodInfo item = types.SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					.FirstOrDefault(m => m.GetCustomAttribute<MenuItem>()?.menuItem == args[menu + 1]);
				if (item == null)
				{
					Console.Error.WriteLine("no menu item: " + args[menu + 1]);
					return 1;
				}
				item.Invoke(null, null);
			}

			int click = Array.IndexOf(args, "--click");
			foreach (EditorWindow window in EditorWindow.OpenWindows.ToList())
			{
				Console.WriteLine("Window: " + window.title + ", min " + window.minSize.x + "x" + window.minSize.y + ", max " + window.maxSize.x + "x" + window.maxSize.y);
				window.SendEvent(new UnityEngine.Event { type = EventType.Layout });
				window.SendEvent(new UnityEngine.Event { type = EventType.Repaint });
				if (click >= 0)
				{
					window.SendEvent(new UnityEngine.Event { type = EventType.MouseUp, clickedButton = int.Parse(args[click + 1]) });
				}
				window.Close();
			}
			return 0;
		}
	}
}
