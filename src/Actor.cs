using System.Collections.Generic;
using UnityEngine;

// Base class for NPCs.
public class Actor : MonoBehaviour
{
	// Behavior

	public ActorBehavior Behavior;

	public ActorBehavior[] SecondaryBehaviors;

	// Proper location for each level.

	public List<Vector3> LevelLocations;

	// Zone collider

	public Zone Zone;

	// Icon for bubbles.

	public string BubbleIconPath;

	public string BubbleIconAlternatePath;

	internal Texture BubbleIcon;

	// This is actually the 'alternate' one, used when away.
	internal Texture BubbleIconAlternate;

	// This is the one that shows up when selected.
	public string BubbleIconActivePath;

	internal Texture BubbleIconActive;

	// Slow down animations to make them more apparent.

	public bool ShouldSlowAnimations;

	public float SlowAnimationsFactor = 100f;

	// Path for NFH2 bubbles

	protected const string BaseIconPath = "Textures/Bubbles/";

	protected const string NFH2BaseIconPath = "Textures/NFH2/Bubbles/";

	// In some levels we need different behavior (ie: Customer 3)
	public bool UseNFH2Bubbles;

	// On Frying Pan level, we behave differently (it's a special bubble)
	public bool SpecialBubbleForMother;
	public string BubbleMotherIconPath;
	internal Texture BubbleMotherIcon;

	/// <summary>
	/// Icon textures load from Resources under the prefix picked by UseNFH2Bubbles, so that flag
	/// must be set before Start runs. A missing resource leaves the field null.
	/// </summary>
	protected virtual void Start()
	{
		BubbleIcon = Resources.Load(GetBaseIconPath() + BubbleIconPath) as Texture;
		BubbleIconAlternate = Resources.Load(GetBaseIconPath() + BubbleIconAlternatePath) as Texture;

		BubbleIconActive = Resources.Load(GetBaseIconPath() + BubbleIconActivePath) as Texture;

		if (SpecialBubbleForMother)
		{
			BubbleMotherIcon = Resources.Load(GetBaseIconPath() + BubbleMotherIconPath) as Texture;
		}

		// Use proper location for this level.
		if (GameInfo.Instance.GetGameWithoutTutorialLevelIndex() < LevelLocations.Count &&
		    GameInfo.Instance.GetGameWithoutTutorialLevelIndex() >= 0)
		{
			// LevelLocations is indexed by the level index without the tutorial. An index outside
			// the list, including a negative one, keeps the position placed in the scene.
			transform.position = LevelLocations[GameInfo.Instance.GetGameWithoutTutorialLevelIndex()];
		}

		LoadLocalizationData();
	}

	protected string GetBaseIconPath()
	{
		return UseNFH2Bubbles ? NFH2BaseIconPath : BaseIconPath;
	}

	/// <summary>
	/// Swaps the loaded textures, not the path strings; calling it twice restores the original
	/// pair.
	/// </summary>
	public void ExchangeIconPaths()
	{
		Texture tmp = BubbleIconAlternate;
		BubbleIconAlternate = BubbleIcon;
		BubbleIcon = tmp;
	}

	protected virtual void LoadLocalizationData()
	{
	}

	protected virtual void Update()
	{
	}

	/// <summary>
	/// Base actors have no action manager, so callers must handle null.
	/// </summary>
	internal virtual ActionManager GetActionManager()
	{
		return null;
	}

	internal void BehaviorPlayAnimation(string currentAnimation)
	{
		if (Behavior != null)
			Behavior.PlayAnimation(currentAnimation);
		
		// Behavior may be null, but SecondaryBehaviors must be an array whose entries are all
		// non-null. An empty array is fine.
		for (int i = 0; i < SecondaryBehaviors.Length; i++)
		{
			SecondaryBehaviors[i].PlayAnimation(currentAnimation);
		}
	}

	internal void BehaviorOnAdvanceFrame(int frameIndex)
	{
		if (Behavior != null)
			Behavior.OnAdvanceFrame(frameIndex);
		
		for (int i = 0; i < SecondaryBehaviors.Length; i++)
		{
			SecondaryBehaviors[i].OnAdvanceFrame(frameIndex);
		}
	}
}
