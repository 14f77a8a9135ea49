using System;
using System.IO;
using UnityEngine;

namespace Runner
{
	/// <summary>Sets the player up: settings, every scene and prefab stand-in, then the first scene.</summary>
	public static class Stage
	{
		public static void Boot(string playerPrefsFile, int width = 640, int height = 960, float dpi = 326, RuntimePlatform platform = RuntimePlatform.Android)
		{
			Host.Reset();
			Host.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
			Host.PlayerPrefsFile = playerPrefsFile;
			Host.SetScreen(width, height, dpi);
			Host.Platform = platform;
			Host.DefineLayer(8, "EnemyCollider");
			Host.DefineLayer(9, "PowerupCollider");
			Menus.Register();
			Screens.Register();
			Run.Register();
			Host.Start("Splash");
		}
	}
}
