/*
 * Animates a director face by stepping back and forth through DirectorFaces every
 * DirectorFaceInterval, timed with realtimeSinceStartup so it keeps playing while Time.timeScale
 * is 0. DrawFaces stops after NumberOfDirectorAnimationLoops bounces off index 0 and then shows
 * frame 1, while DrawFacesExit keeps looping.
 */
using UnityEngine;

public class DirectorAnimation : MonoBehaviour
{
	public Texture[] DirectorFaces;
	
	public Rect DirectorRect;
	
	public float DirectorFaceInterval = 0.25f;
	
	protected float DirectorFaceStartTime;
	
	protected int DirectorIndex;
	
	protected int DirectorIncrement = 1;

	public int NumberOfDirectorAnimationLoops = 2;

	private int LoopContAux = 1;

	internal bool StartDirectorAnimation = true;
		

	void Start()
	{
		// Stays disabled; other components call the draw methods from their own OnGUI.
		enabled = false;

		Helpers.AdjustRectangle(ref DirectorRect);
	}

	internal void DrawFaces()
	{

		if ( StartDirectorAnimation && Time.realtimeSinceStartup - DirectorFaceStartTime > DirectorFaceInterval )
		{
			DirectorFaceStartTime = Time.realtimeSinceStartup;
			DirectorIndex += DirectorIncrement;
			if ( DirectorIndex == DirectorFaces.Length - 1 || DirectorIndex == 0 )
			{
				DirectorIncrement = -DirectorIncrement;

				// A loop is counted each time the index bounces off 0; with the default of 2, the
				// second such bounce stops the animation.
				if ( DirectorIncrement > 0 && LoopContAux == NumberOfDirectorAnimationLoops )
				{
					StartDirectorAnimation = false;
					LoopContAux = 1;

				}
				else if ( DirectorIncrement > 0 )
				{
					LoopContAux++;
				}
			}
		} 

		if (!StartDirectorAnimation)
		{
			Graphics.DrawTexture(DirectorRect, DirectorFaces[1]);
		} else { 
			Graphics.DrawTexture(DirectorRect, DirectorFaces[DirectorIndex]);
		}

	}
	
	internal void DrawFacesExit()
	{
		if ( Time.realtimeSinceStartup - DirectorFaceStartTime > DirectorFaceInterval )
		{
			DirectorFaceStartTime = Time.realtimeSinceStartup;
			DirectorIndex += DirectorIncrement;
			if ( DirectorIndex == DirectorFaces.Length - 1 || DirectorIndex == 0 )
			{
				DirectorIncrement = -DirectorIncrement;
			}
		}
		Graphics.DrawTexture(DirectorRect, DirectorFaces[DirectorIndex]);
		
	}
	
	internal void Restart()
	{
		// Restarts at index 1 moving upward, so the next step shows index 2.
		this.DirectorIndex = 1;
		this.DirectorIncrement = 1;
		this.DirectorFaceStartTime = Time.realtimeSinceStartup;
	}
}
