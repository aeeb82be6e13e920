/*
 * Scrolls a credits roll built from two XML text assets. LoadNames maps name keys to display text,
 * then LoadEntries turns each image and string element into an entry with a style and a screen
 * rectangle, stacked down the screen. OnEnable resets the timers and either parses the data once
 * or puts every entry back at its recorded starting y. Update waits out a pause before setting
 * StartMoving, and from then on OnGUI shifts and draws each entry on every repaint between the
 * middle, top and bottom textures. Once the last entry's y drops below zero, Update counts down an
 * exit delay and force-closes the child ControlWindow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

public class Credits : MonoBehaviour
{
    /// <summary>
    /// One drawable line of the roll: Type decides whether Texture or Text is drawn into Rect, and
    /// Rect.y is the only field that scrolling changes.
    /// </summary>
    struct Entry
    {
        public EntryType Type;
        public String Text;
        public GUIStyle Style;
        public Texture2D Texture;
        public Rect Rect;
    }

    /// <summary>
    /// Seconds counted down in Update between the last entry passing the top edge and the window
    /// closing; PauseTimerInterval is the delay after enabling before scrolling starts.
    /// </summary>
    private const float ExitTimerInterval = 1.5f;
    private const float PauseTimerInterval = 1.5f;

    enum EntryType
    {
        Image, Text
    }
    /// <summary>
    /// Added to each entry's y per second while moving, so the negative default moves entries up:
    /// at 0.02 seconds per repaint each entry rises 2 pixels.
    /// </summary>
    public float SpeedFactor = -100f;
    public TextAsset NamesFile;
    public TextAsset EntriesFile;
    public Texture MiddlePart;
    public Rect MiddleRect;
    public Texture TopPart;
    public Rect TopRect;
    public Texture BottomPart;
    public Rect BottomRect;
    public GUIStyle[] Styles;

    /// <summary>
    /// LastY is the running vertical cursor while loading, LastYLogo is where images are placed,
    /// and BaseX is the left edge shared by all entries.
    /// </summary>
    private float LastY;
    private float LastYLogo;
    private float BaseX;
    private bool DataLoaded;

    private XDocument NamesDoc;
    private XDocument EntriesDoc;
    private Entry[] Entries;
    /// <summary>
    /// Parallel to Entries: the y each entry had right after loading, used to rewind the roll on
    /// re-enable without parsing again.
    /// </summary>
    private float[] EntriesOriginalY;
    private Dictionary<string, string> Names;

    private bool StartMoving;
    private bool StartExiting;
    private float ExitTimer;
    private float PauseTimer;

    /// <summary>
    /// Read when the component is created; LoadEntries turns it into 80 percent of the screen
    /// height as top padding for text styles.
    /// </summary>
    private int Padding = Screen.height;
    private float FinalHeight;
    private float FinalWidth;
    private float FontSize = 16;
    private float DefaultHeight = 768;
    private float DefaultWidth = 1024;

    private int LinesCont;
    private float aux;
    private float LastLineSpace = 420;

    void Start()
    {
        Helpers.AdjustRectangle(ref TopRect);
        Helpers.AdjustRectangle(ref BottomRect);
        Helpers.AdjustRectangle(ref MiddleRect);
    }

    void OnGUI()
    {
        // Entries only advance on repaint events, so scrolling happens once per drawn frame rather
        // than once per GUI event.
        if (Event.current.type != EventType.Repaint)
            return;
        if (DataLoaded)
        {
            GUI.DrawTexture(MiddleRect, MiddlePart);

            for (int i = 0; i < Entries.Length; ++i)
            {
                // Scaled by Time.deltaTime so the scroll speed stays per second whatever the frame
                // rate.
                if (StartMoving)
                    Entries[i].Rect.y += SpeedFactor * Time.deltaTime;


                switch (Entries[i].Type)
                {
                    case EntryType.Image:
                        GUI.DrawTexture(Entries[i].Rect, Entries[i].Texture);
                        break;
                    case EntryType.Text:
                        if (Entries[i].Style != null)
                        {
                            Helpers.DrawLabel(Entries[i].Rect, Entries[i].Text, Entries[i].Style);
                        }
                        else
                        {
                            Helpers.DrawLabel(Entries[i].Rect, Entries[i].Text);
                        }
                        break;
                }
            }

            // The last array entry is the one placed furthest down, so its y turning negative
            // means it has passed the top; the flag keeps the exit timer from being reset every
            // frame.
            if (Entries[Entries.Length - 1].Rect.y < 0 && !StartExiting)
            {
                StartExiting = true;
                ExitTimer = ExitTimerInterval;
            }
        }
        

        
        
        // Drawn after the entries so the top and bottom frame textures cover text scrolling
        // beneath them; these two are drawn even before data is loaded.
        GUI.DrawTexture(TopRect, TopPart);
        GUI.DrawTexture(BottomRect, BottomPart);
    }

    void Update()
    {
        if (!StartMoving)
        {
            // Counts down from the value OnEnable set; once StartMoving is true, scrolling
            // continues until the component is enabled again.
            PauseTimer -= Time.deltaTime;
            if (PauseTimer <= 0)
                StartMoving = true;
        }
        if (StartExiting)
        {
            ExitTimer -= Time.deltaTime;
            if (ExitTimer <= 0)
            {
                // Clearing the flag first makes the close call below happen once per exit.
                StartExiting = false;
                ExitTimer = 0;

                gameObject.GetComponentInChildren<ControlWindow>().ForceClose();
            }
        }
    }

    void OnEnable()
    {
        PauseTimer = PauseTimerInterval;
        StartMoving = false;
        StartExiting = false;
        ExitTimer = 0;
        if (!DataLoaded)
        {
            LoadData();
        }
        else
        {
            RestoreEntriesY();
        }


    }

    void RestoreEntriesY()
    {
        for (int i = 0; i < Entries.Length; ++i)
        {
            Entries[i].Rect.y = EntriesOriginalY[i];
        }
    }

    void LoadData()
    {
        NamesDoc = XDocument.Parse(NamesFile.ToString());
        EntriesDoc = XDocument.Parse(EntriesFile.text);

        // Left edge of every entry at 30 percent of the screen width, e.g. 576 on a
        // 1920-pixel-wide screen.
        BaseX = Screen.width * 0.3f;
        // Must run before LoadEntries, because each string entry looks up its text in Names.
        LoadNames();
        LoadEntries();

        DataLoaded = true;
    }

    void LoadEntries()
    {
        int pauseCount = EntriesDoc.Descendants("pause").Count();
        IEnumerable<XElement> entryElements = EntriesDoc.Descendants();

        // Slots are all elements in the document minus one per style and one per pause element,
        // e.g. 20 elements, 3 styles and 2 pauses give 15 slots, filled by image and string
        // elements in document order.
        Entries = new Entry[entryElements.Count() - Styles.Count() - pauseCount];
        EntriesOriginalY = new float[Entries.Length];


        Entry entry;
        int cont = 0;
        LastY = 0;
        // Counts down the elements still to visit; after the decrement it is 1 on the
        // second-to-last element in document order.
        LinesCont = entryElements.Count();
        foreach (XElement element in entryElements)
        {
            LinesCont--;
            if (element.Name != "image" && element.Name != "string")
            {

                continue;
            }

            entry = new Entry();
            string format = element.Attribute("format").Value;
            // GetStyle returns the GUIStyle object held in Styles, so the padding and margin
            // changes below apply to that shared style for every entry using the same format.
            entry.Style = GetStyle(format);

            // The top margin moves the cursor before the entry is placed and the bottom margin
            // after, both scaled by screen height over the base height.
            LastY += entry.Style.margin.top * (Screen.height / Helpers.BaseResolutionHeight);

            if (element.Name == "image")
            {
                entry.Style.padding.top = 0;
            }
            else
            {
                entry.Style.padding.top = Padding;
                entry.Style.margin.bottom = 50;
            }

            // Only text styles have nonzero padding here, so this trims them to 80 percent of the
            // screen height: 1080 becomes 864.
            if (entry.Style.padding.top > 0)
            {
                aux = entry.Style.padding.top * 0.8f;
                entry.Style.padding.top = (int)aux;
            }

            if (element.Name == "image")
            {
                // Images ignore the LastY cursor and sit at a quarter of the screen height, though
                // their margins still advance the cursor.
                LastYLogo = Screen.height * 0.25f;
                entry.Type = EntryType.Image;
                entry.Texture = (Texture2D)Resources.Load(GetTextureFilename(element.Attribute("file").Value));


                entry.Rect = new Rect(
                    BaseX + entry.Style.margin.left * Screen.width / Helpers.BaseResolutionWidth,
                    LastYLogo,
                    entry.Texture.width * (Screen.width / Helpers.BaseResolutionWidth),
                    entry.Texture.height * Screen.height / Helpers.BaseResolutionHeight);
            }
            else if (element.Name == "string") 
            {
                // If the second-to-last element is a string, it gets LastLineSpace as its bottom
                // margin instead of 50.
                if (LinesCont == 1)
                {
                    entry.Style.margin.bottom = (int)LastLineSpace;
                }
                // Font size follows screen size: 20 at 1024x768, 32 at 1920x1080.
                entry.Style.fontSize = (int)CalculateFontSize(0);
                entry.Type = EntryType.Text;
                // The text attribute is a key into Names, not display text; the dictionary indexer
                // throws KeyNotFoundException for an absent key.
                entry.Text = Names[element.Attribute("text").Value];
                entry.Rect = new Rect(
                    BaseX + entry.Style.margin.left * Screen.width / Helpers.BaseResolutionWidth,
                    LastY,
                    200 * (Screen.width / Helpers.BaseResolutionWidth),
                    50 * (Screen.height / Helpers.BaseResolutionHeight));
            }

            EntriesOriginalY[cont] = entry.Rect.y;
            Entries[cont++] = entry;
            LastY += entry.Style.margin.bottom * (Screen.height / Helpers.BaseResolutionHeight);
        }
    }

    string GetTextureFilename(string attribPath)
    {
        return "textures/" + attribPath;
    }

    GUIStyle GetStyle(string styleName)
    {
        // Returns the first style whose name matches exactly, or null when none does.
        for (int i = 0; i < Styles.Length; ++i)
        {
            if (Styles[i].name == styleName)
                return Styles[i];
        }
        return null;
    }

    void LoadNames()
    {
        IEnumerable<XElement> nameElements = NamesDoc.Descendants("string");

        Names = new Dictionary<string, string>(nameElements.Count());

        foreach (XElement element in nameElements)
        {
            // Dictionary.Add throws on a repeated name attribute, so every name key must be
            // unique.
            Names.Add(element.Attribute("name").Value, element.Attribute("text").Value);
        }
    }

    /// <summary>
    /// Adds the width and height ratios to the 1024x768 reference, multiplies by 10 and subtracts
    /// adjust, e.g. 1280x1024 gives (1.25 + 1.333) * 10 = 25.8; the ratios and result are also kept
    /// in fields.
    /// </summary>
    public float CalculateFontSize(int adjust)
    {
        FinalWidth = Screen.width / DefaultWidth;
        FinalHeight = Screen.height / DefaultHeight;
        FontSize = (FinalWidth + FinalHeight) * 10;
        return FontSize - adjust;
    }
}
