/*
 * Draws a level's briefing page with immediate-mode GUI. Initialize sets layout-dependent styles
 * and, on its first run only, swaps the label fields for their localised text. LoadLevelData then
 * records the selected level and builds its texts and stats from Level. Every repaint, OnGUI
 * scales the 1024x768 layout to the screen and calls DrawLevelData, which reads that shared state.
 * Initialize should run before the first draw so labels show localised text, and LoadLevelData
 * must be given a level before any level content appears.
 */
using System;
using UnityEngine;

/// <summary>
/// Draws a level's briefing page in a 1024x768 layout scaled to the screen; MenuNFH2 selects the
/// alternate layout.
/// </summary>
public class LevelDataGUIRenderer : MonoBehaviour
{
	/// <summary>
	/// Offset added to SelectedLevel to pick an entry of LevelImages, except in the in-game NFH2
	/// layout (see GetLevelImageIndex).
	/// </summary>
	public int LevelDelta;

	public Rect LeftPageTitleRect;

	public string LeftPageTitle;

	public Rect RightPageTitleRect;

	public string RightPageTitle;

	public GUIStyle PageTitleStyle;

	public GUIStyle RightPageTitleStyle;

	public Rect TitleRect;

	public GUIStyle TitleStyle;

	public GUIStyle MainTitleStyle;

	public Rect HintRect;

	public GUIStyle HintStyle;

	public Rect DescriptionRect;

	public GUIStyle DescriptionStyle;

	public Rect BriefingRect;

	public GUIStyle BriefingStyle;

	public Rect HintTitleRect;

	public string HintTitle;

	public GUIStyle HintTitleStyle;

	public Texture[] LevelImages;

	public Rect LevelImageRect;

	public Rect[] EpisodeRects;

	public string[] EpisodeTitles;

	public Rect ReturnToMenuRect;

	public string ReturnToMenu;

	public Rect PlayEpisodeRect;

	public string PlayEpisode;

	public GUIStyle PlayEpisodeStyle;

	public Rect TricksPlayedTitleRect;

	public string TricksPlayedTitle;

	public Rect TricksPlayedRect;

	public bool DontDrawTrickTexture;

	public Rect StartTrickRect;

	public Texture TrickTexture;

	public Texture EmptyTrickTexture;

	/// <summary>
	/// A localisation key for a format string with two placeholders, played and total.
	/// LoadLevelData looks it up on every call, so this field keeps its key and the result goes to
	/// TricksPlayedActual.
	/// </summary>
	public string TricksPlayed;

	internal string TricksPlayedActual;

	public GUIStyle TricksPlayedStyle;

	public Rect RatingTitleRect;

	public string RatingTitle;

	public Rect RatingRect;

	public string Rating;

	internal string RatingActual;

	public GUIStyle RatingStyle;

	public Rect RecordRect;

	public string Record;

	public GUIStyle RecordStyle;

	public Rect MinRatingRect;

	public string MinRating;

	internal string MinRatingActual;

	public GUIStyle MinRatingStyle;

	public Rect MinRatingTitleRect;

	public string MinRatingTitle;

	public GUIStyle MinRatingTitleStyle;

	public Rect DurationRect;

	/// <summary>
	/// Key for a format with minutes as {0} and two-digit seconds as {1}; like Rating and
	/// MinRating, it is kept as a key and formatted into its Actual field.
	/// </summary>
	public string Duration;

	internal string DurationActual;

	public Rect DurationTitleRect;

	public string DurationTitle;

	/// <summary>
	/// Starts at -1, so DrawLevelData draws only the left page title until LoadLevelData receives a
	/// non-negative index.
	/// </summary>
	protected int SelectedLevel = -1;

	/// <summary>
	/// Overwritten by each font size calculation; the initial 16 only holds until the first one
	/// runs.
	/// </summary>
	private float FontSize = 16f;

	private float DefaultHeight = 768f;

	private float DefaultWidth = 1024f;

	protected string Title;

	protected string Hint;

	protected string Description;

	protected string Briefing;

	private bool Initialized;

	public Rect TotalTricksPlayedRect;

	/// <summary>
	/// Not localised by Initialize. LoadLevelData replaces it with the summed trick count as text.
	/// </summary>
	public string TotalTricksPlayed;

	public GUIStyle TotalTricksStyle;

	public Rect NFH2MinTricksRect;

	public Rect NFH2TricksTotalRect;

	public GUIStyle NFH2TricksStyle;

	private float CalculatedtHeight;

	private float CalculatedtWidth;

	public bool MenuNFH2;

	internal Vector3 TextResolution;

	public Rect NoSneakRect;

	public string NoSneakText;

	public GUIStyle NoSneakStyle;

	public bool IsInGameMenu;

	/// <summary>
	/// Base font size for the NFH2 layout before 15 is added; at 1024x768 that gives 20 + 15 = 35.
	/// </summary>
	private int fontAux;

	/// <summary>
	/// Initialize may already have run from another component; the Initialized flag keeps this
	/// second call from localising the labels again.
	/// </summary>
	private void Start()
	{
		Initialize();
	}

	public float CalculateFontSize(int adjust)
	{
		// 1024x768 gives (1 + 1) * 10 = 20; 2048x1536 gives 40.
		CalculatedtWidth = Screen.width / DefaultWidth;
		CalculatedtHeight = Screen.height / DefaultHeight;
		FontSize = (CalculatedtWidth + CalculatedtHeight) * 10f;
		// Callers shrink the result through adjust: an adjust of 2 at 1024x768 gives 18.
		return FontSize - adjust;
	}

	public float CalculateFontSizeDescription(int adjust)
	{
		CalculatedtWidth = Screen.width / DefaultWidth;
		CalculatedtHeight = Screen.height / DefaultHeight;
		// Width only: 1024 wide gives 13.
		FontSize = CalculatedtWidth * 13f;
		return FontSize - adjust;
	}

	public void Initialize()
	{
		// Style and rect settings are reapplied on every call so font sizes follow the current
		// resolution; the localisation below runs once.
		if (MenuNFH2)
		{
			// Values are in 1024x768 layout units, because OnGUI's matrix scales them to the
			// screen.
			BriefingStyle.fontSize = 18;
			BriefingRect.height = 232.53f;
			BriefingRect.y = 336.4f;
			DescriptionStyle.fontSize = 15;
			DescriptionRect.width = 315f;
			NoSneakStyle.fontSize = 16;
		}
		else
		{
			HintRect.x = 751.1f;
			HintRect.y = 261.5f;
			HintRect.width = 230.8f;
			HintRect.height = 112.8f;
			BriefingStyle.fontSize = 18;
			DescriptionStyle.fontSize = 15;
			HintTitleStyle.fontSize = 20;
			MinRatingStyle.fontSize = 21;
		}
		if (!MenuNFH2)
		{
			TotalTricksStyle.fontSize = (int)CalculateFontSize(0);
		}
		else
		{
			fontAux = (int)CalculateFontSize(0);
			TotalTricksStyle.fontSize = fontAux + 15;
		}
		// Fields below are replaced by their localised text, so a second pass would look up the
		// translated text as a key.
		if (Initialized)
		{
			return;
		}
		Initialized = true;
		LeftPageTitle = LocalizationManager.GetString(LeftPageTitle);
		RightPageTitle = LocalizationManager.GetString(RightPageTitle);
		HintTitle = LocalizationManager.GetString(HintTitle);
		ReturnToMenu = LocalizationManager.GetString(ReturnToMenu);
		PlayEpisode = LocalizationManager.GetString(PlayEpisode);
		TricksPlayedTitle = LocalizationManager.GetString(TricksPlayedTitle);
		RatingTitle = LocalizationManager.GetString(RatingTitle);
		Record = LocalizationManager.GetString(Record);
		NoSneakText = LocalizationManager.GetString(NoSneakText);
		MinRatingTitle = LocalizationManager.GetString(MinRatingTitle);
		DurationTitle = LocalizationManager.GetString(DurationTitle);
		// Each entry is replaced in place with its localised text.
		for (int i = 0; i < EpisodeTitles.Length; i++)
		{
			EpisodeTitles[i] = LocalizationManager.GetString(EpisodeTitles[i]);
		}
	}

	internal void LoadLevelData(int LevelIndex)
	{
		SelectedLevel = LevelIndex;
		// A negative index leaves the previous texts unchanged and DrawLevelData draws only the
		// left page title.
		if (SelectedLevel >= 0)
		{
			// A literal backslash-n in the localised text becomes a real line break; only the
			// title and the briefing get this.
			Title = LocalizationManager.GetString("L" + SelectedLevel + "T").Replace("\\n", Environment.NewLine);
			Hint = LocalizationManager.GetString("L" + SelectedLevel + "H");
			Description = LocalizationManager.GetString("L" + SelectedLevel + "D");
			Briefing = LocalizationManager.GetString("L" + SelectedLevel + "B").Replace("\\n", Environment.NewLine);
			// Duration is in seconds: 135 shows as minutes 2 and seconds 35; 65 as 1 and 05.
			DurationActual = string.Format(LocalizationManager.GetString(Duration), (Level.GetDuration(SelectedLevel) / 60).ToString(), (Level.GetDuration(SelectedLevel) % 60).ToString("00"));
			MinRatingActual = string.Format(LocalizationManager.GetString(MinRating), Level.GetMinRating(SelectedLevel));
			RatingActual = string.Format(LocalizationManager.GetString(Rating), Level.GetRatingAchieved(SelectedLevel));
			// Played count fills {0} and the level's total fills {1}, e.g. "2 / 5" for a format
			// like "{0} / {1}".
			TricksPlayedActual = string.Format(LocalizationManager.GetString(TricksPlayed), Level.GetTricksPlayed(SelectedLevel), Level.GetTricksTotal(SelectedLevel));
			// Summed over the image list, not taken from the selected level alone, so it is the
			// same for every level.
			TotalTricksPlayed = CalculateTricks().ToString();
		}
	}

	private void OnGUI()
	{
		// Rects are authored for 1024x768; this matrix scales them to the real screen and is reset
		// after drawing.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / DefaultWidth, Screen.height / DefaultHeight, 1f));
		Helpers.SetGUIDepth(GUIDepth.MainMenuFont);
		if (Event.current.type != EventType.Repaint)
		{
			return;
		}
		DrawLevelData();
		GUI.matrix = Matrix4x4.identity;
	}

	internal void DrawLevelData()
	{
		Helpers.DrawLabel(LeftPageTitleRect, LeftPageTitle, PageTitleStyle);
		if (SelectedLevel >= 0)
		{
			// Each layout draws its own stat labels here; both then share the labels and trick
			// slots below.
			if (!MenuNFH2)
			{
				Helpers.DrawLabel(MinRatingRect, MinRatingActual, MinRatingStyle);
				Helpers.DrawLabel(MinRatingTitleRect, MinRatingTitle, MinRatingTitleStyle);
				Helpers.DrawLabel(DurationRect, DurationActual, MinRatingStyle);
				Helpers.DrawLabel(DurationTitleRect, DurationTitle, MinRatingTitleStyle);
				Helpers.DrawLabel(PlayEpisodeRect, PlayEpisode, PlayEpisodeStyle);
				Helpers.DrawLabel(TricksPlayedTitleRect, TricksPlayedTitle, PlayEpisodeStyle);
				Helpers.DrawLabel(RightPageTitleRect, RightPageTitle, RightPageTitleStyle);
				Helpers.DrawLabel(HintTitleRect, HintTitle, HintTitleStyle);
				Helpers.DrawLabel(RecordRect, Record, RecordStyle);
				Helpers.DrawLabel(RatingTitleRect, RatingTitle, PlayEpisodeStyle);
			}
			else if (MenuNFH2)
			{
				Helpers.DrawLabel(RatingTitleRect, RatingTitle, RatingStyle);
				Helpers.DrawLabel(RecordRect, Record, DescriptionStyle);
				Helpers.DrawLabel(TotalTricksPlayedRect, TotalTricksPlayed, TotalTricksStyle);
				// Shows the minimum rating followed by a percent sign, e.g. 60 becomes "60%".
				Helpers.DrawLabel(NFH2MinTricksRect, Level.GetMinRating(SelectedLevel) + "%", NFH2TricksStyle);
				Helpers.DrawLabel(NFH2TricksTotalRect, Level.GetTricksTotal(SelectedLevel).ToString(), NFH2TricksStyle);
				Helpers.DrawLabel(NoSneakRect, NoSneakText, NoSneakStyle);
			}
			Helpers.DrawLabel(RatingRect, RatingActual, TricksPlayedStyle);
			Helpers.DrawLabel(TricksPlayedRect, TricksPlayedActual, TricksPlayedStyle);
			Helpers.DrawLabel(TitleRect, Title, MainTitleStyle);
			Helpers.DrawLabel(HintRect, Hint, HintStyle);
			Helpers.DrawLabel(DescriptionRect, Description, DescriptionStyle);
			Helpers.DrawLabel(ReturnToMenuRect, ReturnToMenu, TitleStyle);
			Helpers.DrawLabel(BriefingRect, Briefing, BriefingStyle);
			// Empty slots are drawn for every trick, then played ones drawn over them from the
			// same start.
			Rect position = StartTrickRect;
			for (int i = 0; i < Level.GetTricksTotal(SelectedLevel); i++)
			{
				GUI.DrawTexture(position, EmptyTrickTexture);
				// Slots are spaced one and a half widths apart: width 20 puts them at x, x+30,
				// x+60.
				position.x += position.width * 1.5f;
			}
			position = StartTrickRect;
			// With DontDrawTrickTexture set, every slot stays drawn as empty whatever has been
			// played.
			if (!DontDrawTrickTexture)
			{
				for (int j = 0; j < Level.GetTricksPlayed(SelectedLevel); j++)
				{
					GUI.DrawTexture(position, TrickTexture);
					position.x += position.width * 1.5f;
				}
			}
			// The index from GetLevelImageIndex must lie within LevelImages, or indexing throws.
			GUI.DrawTexture(LevelImageRect, LevelImages[GetLevelImageIndex()]);
			// Episode labels appear only in the classic layout; EpisodeTitles needs at least as
			// many entries as EpisodeRects.
			for (int k = 0; k < EpisodeRects.Length; k++)
			{
				if (!MenuNFH2)
				{
					Helpers.DrawLabel(EpisodeRects[k], EpisodeTitles[k], TitleStyle);
				}
			}
		}
	}

	private int GetLevelImageIndex()
	{
		// Inside the game in the NFH2 layout the image list is offset by one instead of
		// LevelDelta.
		if (IsInGameMenu && MenuNFH2)
		{
			// Level 1 maps to image 0, level 2 to image 1.
			return SelectedLevel - 1;
		}
		// Level 3 with LevelDelta 2 gives image 5.
		return SelectedLevel + LevelDelta;
	}

	private int CalculateTricks()
	{
		// With three images this adds the tricks played in levels 18, 19 and 20.
		int result = 0;
		// One level per image, counting from level index 18.
		for (int i = 0; i < LevelImages.Length; i++)
		{
			result += Level.GetTricksPlayed(i + 18);
		}
		return result;
	}
}
