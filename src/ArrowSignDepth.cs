using UnityEngine;

public class ArrowSignDepth : MonoBehaviour
{
	private float ArrowWidth;

	private float ArrowHeight;

	private float SignHeight;

	public GUIDepth depth = GUIDepth.BackItems;

	/// <summary>
	/// Draws the arrow and sign for a scripted action at its projected screen point; both share the
	/// same top-left corner.
	/// </summary>
	public void test(LevelScriptAction CurrentAction, HUDAnimation ArrowAnim, HUDAnimation SignAnim, Texture[] Arrow, Texture[] Sign)
	{
		Vector3 vector = Camera.main.WorldToScreenPoint(CurrentAction.ActionLocation + CurrentAction.AnimOffset);
		// Screen y is bottom-up, so it is flipped into GUI space.
		Rect position = new Rect(vector.x, (float)Screen.height - vector.y, 0f, 0f);
		Helpers.SetGUIDepth(depth);
		if (CurrentAction.DrawArrow)
		{
			// Integer math before conversion: on a 768-high screen this gives 64, on a 600-high
			// screen 600*64/768 truncates to 50.
			SignHeight = Screen.height * 64 / 768;
			position.width = SignHeight;
			position.height = SignHeight;
			ArrowAnim.Update();
            // The frame index must lie within the Arrow array.
            GUI.DrawTexture(position, Arrow[ArrowAnim.Frame]);
		}
		if (CurrentAction.DrawSign)
		{
			ArrowWidth = Screen.width * 128 / 1024;
			ArrowHeight = Screen.height * 64 / 768;
			position.width = ArrowWidth;
			position.height = ArrowHeight;
			SignAnim.Update();
            GUI.DrawTexture(position, Sign[SignAnim.Frame]);
		}
	}
}
