/*
 * Plays a frame sequence by stepping through Indices, holding each entry for the matching Times
 * entry. Initialize resets the sequence and leaves it paused, so Restart is the call that sets it
 * playing. Update advances at most one frame per call and either wraps to the start or stops on
 * the last frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HUDAnimation
{
	public delegate void AnimationFinished();

	public List<int> Indices;

	public List<float> Times;

	public bool Looping;

	protected AnimationFinished OnAnimationFinished;

	protected bool Paused;

	protected int CurrentFrameIndex;

	protected float CurrentFrameTime;

	internal bool Finished;

	internal int Frame
	{
		get
		{
			// Stays in range after a non-looping finish, because Update steps the index back to
			// the last frame.
			if (CurrentFrameIndex < Indices.Count)
			{
				return Indices[CurrentFrameIndex];
			}
			throw new Exception(string.Format("{0} is out of {1} range!!", CurrentFrameIndex, this));
		}
	}

	internal bool Running
	{
		get
		{
			return !Finished && !Paused;
		}
	}

	internal void Initialize()
	{
		if (Indices.Count == Times.Count)
		{
			CurrentFrameIndex = 0;
			// Empty lists pass the count check and then fail here.
			CurrentFrameTime = Times[CurrentFrameIndex];
			Finished = false;
			Paused = true;
			return;
		}
		throw new Exception("Indices count must be equal to Times count");
	}

	internal void Restart(AnimationFinished animFinished)
	{
		OnAnimationFinished = animFinished;
		Restart();
	}

	internal void Restart()
	{
		Initialize();
		Unpause();
	}

	internal void Pause()
	{
		Paused = true;
	}

	internal void Unpause()
	{
		Paused = false;
	}

	internal void Update()
	{
		if (Finished || Paused)
		{
			return;
		}
		CurrentFrameTime -= Time.deltaTime;
		// Any overshoot is dropped rather than carried over. With Times {0.1, 0.2} and deltaTime
		// 0.15, frame 0 ends at -0.05 and frame 1 then gets a full 0.2.
		if (!(CurrentFrameTime <= 0f))
		{
			return;
		}
		CurrentFrameIndex++;
		if (CurrentFrameIndex >= Indices.Count)
		{
			if (!Looping)
			{
				Finished = true;
				CurrentFrameIndex--;
				if (OnAnimationFinished != null)
				{
					OnAnimationFinished();
				}
			}
			else
			{
				CurrentFrameIndex = 0;
			}
		}
		CurrentFrameTime = Times[CurrentFrameIndex];
	}
}
