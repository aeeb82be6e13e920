/*
 * Draws LoadingTexture in LoadingRect at BackHUD depth on each repaint, after Start has adjusted
 * the rect.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
	public Texture LoadingTexture;

	public Rect LoadingRect;

	private void Start()
	{
		Helpers.AdjustRectangle(ref LoadingRect);
	}

	private void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.BackHUD);
		if (Event.current.type != UnityEngine.EventType.Repaint)
		{
			return;
		}
		GUI.DrawTexture(LoadingRect, LoadingTexture);
	}
}
