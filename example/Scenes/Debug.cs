// The debug level loader: the game's MainMenu, which loads scenes by build index.
using UnityEngine;

namespace Example
{
	public static partial class Scenes
	{
		public const string DebugMenu = "DebugMenu";

		static partial void RegisterDebugScenes()
		{
			Engine.RegisterScene(DebugMenu, 40, () =>
			{
				MainMenu menu = Child<MainMenu>(null, "MainMenu");
				menu.LevelsCount = 1;
				menu.LoadingTexture = Art("Textures/Loading/LoadingScreen");
				menu.LoadingRect = new Rect(312, 650, 400, 30);
				menu.ProgressBarEmpty = Art("Textures/Loading/ProgressBarEmpty");
				menu.ProgressBarFull = Art("Textures/Loading/ProgressBarFull");
			});
		}
	}
}
