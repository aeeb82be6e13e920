/*
 * Positions an animated arrow and sign over a level action's world location projected onto the
 * screen, and draws either or both at a GUI depth. The arrow and the sign share the same top-left
 * corner.
 */
using UnityEngine;

public class ArrowSignDepth : MonoBehaviour
{
	private float SignWidth;

	private float SignHeight;

	private float ArrowSize;

	public GUIDepth depth = GUIDepth.BackItems;

	public void DrawArrowAndSign(LevelScriptAction CurrentAction, HUDAnimation ArrowAnim, HUDAnimation SignAnim, Texture[] Arrow, Texture[] Sign)
	{
		Vector3 screenPoint = Camera.main.WorldToScreenPoint(CurrentAction.ActionLocation + CurrentAction.AnimOffset);
		// WorldToScreenPoint measures y from the bottom, while GUI rects measure from the top, so
		// y is flipped. Width and height start at zero and are set in each branch.
		Rect position = new Rect(screenPoint.x, Screen.height - screenPoint.y, 0f, 0f);
		Helpers.SetGUIDepth(depth);
		if (CurrentAction.DrawArrow)
		{
			// Integer arithmetic against a 768-pixel reference height: a 1000-pixel screen gives
			// 64000/768 = 83, truncated before it is stored as a float.
			ArrowSize = Screen.height * 64 / 768;
			position.width = ArrowSize;
			position.height = ArrowSize;
			ArrowAnim.Update();
            GUI.DrawTexture(position, Arrow[ArrowAnim.Frame]);
		}
		if (CurrentAction.DrawSign)
		{
			SignWidth = Screen.width * 128 / 1024;
			SignHeight = Screen.height * 64 / 768;
			position.width = SignWidth;
			position.height = SignHeight;
			SignAnim.Update();
            GUI.DrawTexture(position, Sign[SignAnim.Frame]);
		}
	}
}
