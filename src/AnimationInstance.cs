using System;
using System.Linq;
using UnityEngine;
using System.IO;

/// <summary>
/// One sprite-sheet animation: its grid, frame range or pattern, sounds, and the end-of-play flags
/// read by the controller.
/// </summary>
[System.Serializable]
public class AnimationInstance<T>
{
    /// <summary>
    /// This indicates whether the animation is infinite or should stop at the last frame
    /// </summary>
    public AnimationType Type;

    /// <summary>
    /// This refers to the texture with sprites on it. A sprite is the new name for the
    /// children component of the previous name, the texture. Every sprite is an individual
    /// view of the animation and is displayed at a high rate (> 30 FPS) to create the illusion
    /// of movement. You know, "Life is like a movie".
    /// </summary>
    internal Texture SheetTexture;

    /// <summary>
    /// The file name of the new sprite recently loaded; not the sprite itself!
    /// </summary>
    public string TextureFileName;

    /// <summary>
    /// The sounds played on specific frames of the animation
    /// </summary>
    public AnimationSound[] Sounds;

    /// <summary>
    /// This tells whether the pattern is being used when updating the animation
    /// </summary>
    public bool UsePattern = false;

    /// <summary>
    /// This is the pattern of sprites(or frames) to be displayed(drawn) in sequential order
    /// </summary>
    public int[] Pattern;

    /// <summary>
    /// This is the path of the pattern file
    /// </summary>
    public TextAsset PatternFile;

    /// <summary>
    /// Offset of the drawn animation from the owner's position
    /// </summary>
    public Vector2 DeltaLocation;

    /// <summary>
    /// This keeps the last frame shown when the animation ends
    /// </summary>
    public bool HoldOnLastFrame;

    /// <summary>
    /// This will play blocking animation that should stop the user from performing any other action like walking, jumping, etc.
    /// e.g. teleporting, running out the door, sleeping, etc.
    /// </summary>
    public bool Blocking;

    /// <summary>
    /// This will Hide the Owner On Animation End such as when teleporting
    /// </summary>
    public bool HideOwnerOnAnimationEnd;

    /// <summary>
    /// This will tell whether the owner and root transform should be offset to their previous
    /// location before playing an animation, as in the sanitarium flower
    /// </summary>
    public bool OverridesTransformation;

    /// <summary>
    /// This will Show the Owner Action's Item Child Renderers On Animation End such as when teleporting.
    /// </summary>
    public bool ShowChildRenderersOnEnd;

    /// <summary>
    /// This will indicate whether the animation will continue infinitely or
    /// will end at some point
    /// </summary>
    public bool InfiniteLoop;

    /// <summary>
    /// This is a float variable that contains the framerate (FPS) of the animation
    /// </summary>
    public float FrameRate = -1;

    /// <summary>
    /// This indicates the starting sprite of the texture
    /// </summary>
    public int StartFrame = -1;

    /// <summary>
    /// This indicates the ending sprite of the texture
    /// </summary>
    public int EndFrame = -1;

    /// <summary>
    /// Sometimes we need to start from another sprite other than the first sprite of the texture
    /// </summary>
    public int AlternateStartFrame = -1;

    /// <summary>
    /// This is the width per frame of a sprite
    /// </summary>
    public float OriginalWidth;

    /// <summary>
    /// This is the height per frame of a sprite
    /// </summary>
    public float OriginalHeight;

    /// <summary>
    /// This is the width independent of the screen resolution
    /// </summary>
    internal float Width;

    /// <summary>
    /// This is the height independent of the screen resolution
    /// </summary>
    internal float Height;

    /// <summary>
    /// This is the number of columns of frames the sprite has
    /// </summary>
    public int SheetColumns = -1;

    /// <summary>
    /// This is the number of rows of frames the sprite has
    /// </summary>
    public int SheetRows = -1;

    /// <summary>
    /// This is the current index of the pattern being used
    /// </summary>
    protected int CurrentFrameIndex;

    /// <summary>
    /// The current frame of the current sprite
    /// </summary>
    internal int CurrentFrame;

    /// <summary>
    /// Sound folders relative to Resources; the controller's UseNFH2Sounds picks which one is used.
    /// </summary>
    protected string SoundPath = "Sound/sfx_hi/";
    protected string SoundPath2 = "Sound/NFH2/sfx/";

    /// <summary>
    /// This is the name of the animation
    /// </summary>
    public T Name; //Name for enum

    /// <summary>
    /// Seek the CurrentIndex by either subtracing it with the index of
    /// the StartFrame if it doesn't use a pattern, otherwise, it'll return the index
    /// of the CurrentFrameIndex
    /// </summary>
    public int CurrentIndex
    {
        get
        {
            if (!UsePattern)
            {
                // Position relative to StartFrame, so the first frame is 0 whether or not a
                // pattern is used; frames 8 to 15 give indices 0 to 7.
                return CurrentFrame - StartFrame;
            }
            else
            {
                return CurrentFrameIndex;
            }
        }
    }

    /// <summary>
    /// This initializes the animation tasks other classes that use this inherited
    /// typed T need
    /// </summary>
    public void Initialize(AnimationControllerBase<T> controller)
    {
        //pattern file needs reading before anything else
        SetupPattern();
        //Load any AnimationSounds
        LoadSoundClips(controller);
        //calculate size of the frame of the sprite relative to the screen's dimensions
        SetDimensions();
    }

    /// <summary>
    /// This helps to read a given text file and included specific tasks for each 
    /// of the labels. It then fills any information to generate the sprite.
    /// </summary>
    private void SetupPattern()
    {
        // Any parse error is only logged, so the animation can keep a partial Pattern or the
        // Sounds array from the inspector.
        try
        {
            if (PatternFile != null)
            {
                using (StreamReader sr = new StreamReader(new MemoryStream(PatternFile.bytes)))
                {
                    /*First line in pattern file will be the label "Texture:". We don't need that here.
                    Set it as a buffer.*/
                    sr.ReadLine();

                    /*Second line in the pattern file will indicate the number of images to be drawn;
                     * in plain English: the number of columns of images we're dealing with*/
                    Pattern = new int[int.Parse(sr.ReadLine())];

                    /*3rd line is the label "Pattern File: ". We don't need that here. Set it as a buffer.*/
                    sr.ReadLine();

                    string line;
                    //Get length of Pattern array and set a loop to tally the columns of images and store them into Pattern array
                    for(int i = 0; !sr.EndOfStream && i < Pattern.Length; i++)
                    {
                        // Trim runs before the null check, so a missing line throws before that
                        // check is reached and ends up in the catch.
                        line = sr.ReadLine().Trim();
                        if (line == null || string.IsNullOrEmpty(line.Trim()))
                        {
                            // A blank line ends the pattern early, so the remaining entries stay
                            // 0.
                            break;
                        }
                        Pattern[i] = int.Parse(line);
                    }

                    // Reads past blank lines and consumes the first non-blank line, the label
                    // before the sound count.
                    while (sr.ReadLine().Trim() == string.Empty) { //Skips empty lines and the label that follows them
                    }

                    /*Light a fuse and let the line below be the number of sound fragments to be read*/
                    Sounds = new AnimationSound[int.Parse(sr.ReadLine())];
                    // Blank lines do not use a slot, since i only advances when a sound is stored.
                    for (int i = 0; !sr.EndOfStream && i < Sounds.Length; )
                    {
                        line = sr.ReadLine();
                        if (line == null || string.IsNullOrEmpty(line.Trim()))
                        {
                            continue;
                        }
                        else
                        {
                            /*Split the fragments into strings by the delimitor ","*/
                            string[] lineSplit = line.Split(",".ToCharArray());
                            // Each sound line is "frame, filename"; a line without a comma throws
                            // and stops reading the remaining sounds.
                            Sounds[i++] = new AnimationSound(int.Parse(lineSplit[0].Trim()), lineSplit[1].Trim());
                        }
                    }
                }
            }
        }
        catch (Exception error)
        {
            // The texture file name identifies which pattern file failed.
            Debug.Log(TextureFileName + " :: " + error.ToString());
        }
    }

    /// <summary>
    /// Load the texture quick
    /// </summary>
    /// <param name="basePath"></param>
    /// <param name="controller"></param>
    public void LoadTexture(String basePath, AnimationControllerBase<T> controller)
    {
        // Already loaded: skips the load and Initialize, so patterns and sounds are not read
        // again.
        if (SheetTexture != null)
        {
            return;
        }
        // The path is passed straight to Resources.Load, so basePath must end with a separator.
        SheetTexture = (Texture)Resources.Load(basePath + TextureFileName);
        if (SheetTexture == null)
        {
            Debug.Log(controller.name + " could not load " + basePath + TextureFileName + " for " + Name.ToString());
        }
        // Initialize runs even when loading failed, so sizes and sounds are still set up.
        Initialize(controller);
    }

    private void SetDimensions()
    {
        // Scales to the current screen height; a 200-pixel frame with a 768 base on a 1536 screen
        // draws 400 high.
        Height = OriginalHeight * Screen.height / Helpers.BaseResolutionHeight;
        // Keeps the original aspect ratio by scaling the width by the same factor as the height.
        Width = OriginalWidth * Height / OriginalHeight;
    }

    public void LoadTextureAsync(String basePath, AnimationControllerBase<T> controller)
    {
        if (SheetTexture != null)
        {
            return;
        }
        // Only the texture load is scheduled; Initialize runs now, so the controller may run
        // frames before SheetTexture is set.
        Helpers.TaskScheduler.ScheduleTask(new Task(delegate
        {
            SheetTexture = (Texture)Resources.Load(basePath + TextureFileName);
        }));
        Initialize(controller);
    }

    //packs the audio clips from their file representation
    private void LoadSoundClips(AnimationControllerBase<T> controller)
    {
        // Chosen per call, so the flag must be set before textures load.
        string load_sound_path = controller.UseNFH2Sounds ? SoundPath2 : SoundPath;

        // Throws when Sounds is null. Slots the pattern file declared but did not fill are dropped.
        Sounds = Sounds.Where(sound => sound != null).ToArray();
        for (int i = 0; i < Sounds.Length; i++)
        {
            if (!Sounds[i].LoadClip(load_sound_path))
            {
                MonoBehaviour.print("null sound for animation : " + Name.ToString() + " sound filename: " + Sounds[i].FileName + " actor name " + controller.name);
            }
        }
    }

    public void UnloadTexture()
    {
        // The reference is cleared now, so a load asked for before the task runs loads the sheet
        // again instead of finding it still set.
        Texture sheetTexture = SheetTexture;
        SheetTexture = null;
        //schedule the unload to happen async
        Helpers.TaskScheduler.ScheduleTask(new Task(delegate
        {
            Resources.UnloadAsset(sheetTexture);
        }));
    }

    internal void LoopToStartFrame()
    {
        if (!UsePattern)
        {
            CurrentFrame = StartFrame;
        }
        else
        {
            CurrentFrameIndex = 0;
            UpdateCurrentFrame();
        }
    }

    internal bool ReachedEndFrame()
    {
        if (!UsePattern)
        {
            // True one step past EndFrame, so EndFrame itself is shown before the animation ends.
            return CurrentFrame > EndFrame;
        }
        else
        {
            // True once the index is one past the last pattern entry.
            return CurrentFrameIndex >= Pattern.Length;
        }
    }

    internal void AdvanceFrame()
    {
        if (!UsePattern)
        {
            CurrentFrame++;
        }
        else
        {
            CurrentFrameIndex++;
            UpdateCurrentFrame();
        }
    }

    internal void SetStartFrame()
    {
        if (!UsePattern)
        {
            CurrentFrame = StartFrame;
        }
        else
        {
            CurrentFrameIndex = 0;
            UpdateCurrentFrame();
        }
    }

    private void UpdateCurrentFrame()
    {
        // Past the end CurrentFrame is left on the last pattern entry, which is what
        // HoldOnLastFrame shows.
        if (CurrentFrameIndex < Pattern.Length)
        {
            CurrentFrame = Pattern[CurrentFrameIndex];
        }
    }
}
