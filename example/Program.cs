using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Example
{
	// The host: points the game at its data and save folders, opens the loading scene (or the scene named first) and runs typed commands.
	public static class Program
	{
		public static void Main(string[] args)
		{
			DirectoryInfo root = new DirectoryInfo(AppContext.BaseDirectory);
			while (root != null && !Directory.Exists(Path.Combine(root.FullName, "src", "Assets"))) root = root.Parent;
			Host.dataPath = Path.Combine(root != null ? root.FullName : Directory.GetCurrentDirectory(), "src", "Assets");
			Host.persistentDataPath = Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MineGame")).FullName;
			Game.Register();
			Scene none = SceneManager.GetActiveScene();
			SceneManager.LoadScene(args.Length > 0 ? args[0] : "loading");
			Host.Frame();
			Commands.Settle(none);
			string line;
			while ((line = Console.ReadLine()) != null && Commands.Execute(line)) { }
		}
	}
}
