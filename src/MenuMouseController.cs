/*
 * Draws a texture cursor at the mouse position by storing that position in the transform. Start
 * deactivates the object and sets IgnoreRender, and either one keeps OnGUI from drawing.
 */
using UnityEngine;

public class MenuMouseController : MonoBehaviour
{
	public Texture DefaultCursor;

	public bool ShowWindowsCursor;

	public Vector3 TextureDeltaLoc = new Vector3(-0.015f, -0.07f, 0f);

	private bool IgnoreRender;

	public Rect cursorSize;

	private void Start()
	{
		base.gameObject.SetActive(false);
		IgnoreRender = true;
		Helpers.AdjustRectangle(ref cursorSize);
	}

	private void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.MouseIcon);
		if (Event.current.type != EventType.Repaint || IgnoreRender)
		{
			return;
		}
		UpdateMousePosition();
		GUI.DrawTexture(new Rect(base.transform.position.x, base.transform.position.y, cursorSize.width, cursorSize.height), DefaultCursor);
	}

	private void UpdateMousePosition()
	{
		Vector3 mousePosition = Input.mousePosition;
		// Input.mousePosition counts y from the bottom while GUI counts from the top. With a
		// 720-pixel-high screen, mouse y 100 becomes 620, and then the texture offset is added.
		mousePosition.y = Screen.height - mousePosition.y;
		mousePosition += TextureDeltaLoc;
		base.transform.position = mousePosition;
	}
}
