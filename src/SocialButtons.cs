/*
 * Draws a centred row of image buttons along the bottom of a scaled GUI canvas; a click passes
 * that button's link to galrerel.Framework.OpenURL. Each button's tooltip is "SBTT" plus its
 * index, so OnGUI can tell which one is hovered and shrink it. Update restores the button about 50
 * ms after hovering stops. Start builds one GUIStyle per image and deactivates the object when
 * there are no images.
 */
using System;
using UnityEngine;

internal class SocialButtons : MonoBehaviour
{
	public float ButtonScaleFactor = 0.5f;

	public Texture2D[] buttonImages;

	public string[] socialLinks;

	private GUIStyle[] socialButtons;

	private int pressedButtonIndex;

	private float pressedButtonTimer;

	private bool useSocialButtons = true;

	private float fixedWidth = 1f;

	private float fixedHeight = 1f;

	private float pressedButtonScaleFactor = 0.9f;

	private void Start()
	{
		if (!useSocialButtons || buttonImages.Length < 1)
		{
			base.gameObject.SetActive(false);
			return;
		}
		socialButtons = new GUIStyle[buttonImages.Length];
		// Every button takes the first image's size: a 200x100 image at 0.5 becomes 100x50.
		fixedWidth = buttonImages[0].width * ButtonScaleFactor;
		fixedHeight = buttonImages[0].height * ButtonScaleFactor;
		for (int i = 0; i < buttonImages.Length; i++)
		{
			socialButtons[i] = new GUIStyle();
			socialButtons[i].normal.background = buttonImages[i];
			socialButtons[i].fixedWidth = fixedWidth;
			socialButtons[i].fixedHeight = fixedHeight;
		}
	}

	private void Update()
	{
		if (!useSocialButtons)
		{
			return;
		}
		if (pressedButtonIndex > -1)
		{
			// The timer counts milliseconds. OnGUI resets it to 50 on each pass while a button is
			// hovered.
			pressedButtonTimer -= Time.deltaTime * 1000f;
            if (pressedButtonTimer < 0f)
            {
                socialButtons[pressedButtonIndex].fixedWidth = fixedWidth;
                socialButtons[pressedButtonIndex].fixedHeight = fixedHeight;
                pressedButtonIndex = -1;
            }
		}
	}

	private void OnGUI()
	{
		if (!useSocialButtons)
		{
			return;
		}
		GUI.depth = 2;
		float canvasWidth;
		float canvasHeight;
        // At 800 pixels wide or more, the scale is uniform by height over 648, so 1280x720 gives a
        // canvas 1152 wide. Narrower screens are stretched to 760x700.
        if (Screen.width >= 800)
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.height / 648f, Screen.height / 648f, 1f));
			canvasWidth = (float)Screen.width / Screen.height * 648f;
			canvasHeight = 648f;
		}
		else
        {
            GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 760f, Screen.height / 700f, 1f));
			canvasWidth = 760f;
			canvasHeight = 700f;
		}
		int buttonCount = socialButtons.Length;
		// Centres the row: three 100-wide buttons on 1152 start at (1152-300)/2 = 426.
		float rowLeft = (canvasWidth - fixedWidth * buttonCount) * 0.5f;
		float pressedInset = 0f;
		float buttonWidth = fixedWidth;
		float buttonHeight = fixedHeight;
		for (int i = 0; i < buttonCount; i++)
		{
			if (pressedButtonIndex == i)
			{
				buttonWidth = fixedWidth * pressedButtonScaleFactor;
				buttonHeight = fixedHeight * pressedButtonScaleFactor;
				// The shrunken button is shifted by half its lost width on both x and y. Rows sit
				// with their bottom edge on canvasHeight.
				pressedInset = (fixedWidth - buttonWidth) * 0.5f;
			}
			else
			{
				buttonWidth = fixedWidth;
				buttonHeight = fixedHeight;
				pressedInset = 0f;
			}
			if (GUI.Button(new Rect(rowLeft + pressedInset + fixedWidth * i, canvasHeight + pressedInset - fixedHeight, buttonWidth, buttonHeight), new GUIContent(string.Empty, "SBTT" + i), socialButtons[i]) && socialLinks[i] != null)
			{
				galrerel.Framework.OpenURL(socialLinks[i]);
			}
		}
		if (GUI.tooltip.StartsWith("SBTT"))
		{
			// Recovers the hovered index from the digits after the four-character prefix.
			byte hoveredIndex = byte.Parse(GUI.tooltip.Substring(4));
			if (hoveredIndex != pressedButtonIndex)
			{
				if (pressedButtonIndex > -1)
				{
					socialButtons[pressedButtonIndex].fixedWidth = fixedWidth;
					socialButtons[pressedButtonIndex].fixedHeight = fixedHeight;
				}
				socialButtons[hoveredIndex].fixedWidth = fixedWidth * pressedButtonScaleFactor;
				socialButtons[hoveredIndex].fixedHeight = fixedHeight * pressedButtonScaleFactor;
				pressedButtonIndex = hoveredIndex;
			}
			pressedButtonTimer = 50f;
		}
        // Leaves GUI.matrix at the 760x700 stretch for later GUI code.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 760f, Screen.height / 700f, 1f));
	}
}
