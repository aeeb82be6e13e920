/*
 * Describes one inventory entry: its type, localized texts and three button icons. Initialize
 * copies the text fields into the *Code fields once. It then loads hovered, normal and pressed
 * textures from Resources using a path built from the type name, and replaces the text fields with
 * localized strings. ChangeType swaps in a primed type and initializes again in reload mode, which
 * loads the new type's icons and the primed name and description.
 */
using UnityEngine;
using System;

[Serializable]
public class Inventory
{
    /// <summary>
    /// Suffixes and folder for the first icon set; entries with NFH2Inventory set use Folder2 and
    /// the *2 suffixes instead.
    /// </summary>
    private const string Hovered = "_hov";
    private const string Normal = "_norm";
    private const string Pressed = "_pres";
    private const string Folder = "inventory/I_";

    private const string Hovered2 = "_hovered";
    private const string Normal2 = "_std";
    private const string Pressed2 = "_down";
    private const string Folder2 = "inventory2/";

    public InventoryType Type;
    internal Item Item;
    internal Texture IconPres, IconNorm, IconHov;
    public int UseCount;

    public string NameString;
    protected string NameStringCode;
    public string DescriptionString;
    protected string DescriptionStringCode;
    public string PrimedNameString;
    protected string PrimedNameStringCode;
    public string PrimedDescriptionString;
    protected string PrimedDescriptionStringCode;

    public string WrongZoneTooltip;
    protected string WrongZoneTooltipCode;

    public bool LongDescription;
    public bool NFH2Inventory;

    bool OneTime = false;

    /// <summary>
    /// Leaves WrongZoneTooltip null and LongDescription false.
    /// </summary>
    public Inventory(InventoryType type, string NameString, string DescriptionString, string PrimedNameString, string PrimedDescriptionString, bool NFH2Inventory)
    {
        this.Type = type;
        this.NameString = NameString;
        this.DescriptionString = DescriptionString;
        this.PrimedNameString = PrimedNameString;
        this.PrimedDescriptionString = PrimedDescriptionString;
        this.NFH2Inventory = NFH2Inventory;
    }

    public Inventory(InventoryType type, string NameString, string DescriptionString, string PrimedNameString, string PrimedDescriptionString, string WrongZoneTooltip, bool LongDescription, bool NFH2Inventory)
    {
        Type = type;
        this.NameString = NameString;
        this.DescriptionString = DescriptionString;
        this.PrimedNameString = PrimedNameString;
        this.PrimedDescriptionString = PrimedDescriptionString;
        this.WrongZoneTooltip = WrongZoneTooltip;
        this.LongDescription = LongDescription;
        this.NFH2Inventory = NFH2Inventory;
    }

    public Inventory() { }

    internal void Initialize(bool reload = false)
    {
        // Later calls overwrite NameString and the other text fields with localized text, so
        // copying again would turn that text into a lookup key; the flag keeps the first keys.
        if (!OneTime)
        {
            NameStringCode = NameString;
            DescriptionStringCode = DescriptionString;
            PrimedNameStringCode = PrimedNameString;
            PrimedDescriptionStringCode = PrimedDescriptionString;
            WrongZoneTooltipCode = WrongZoneTooltip;
            OneTime = true;
        }

        string texturePath = string.Empty;

        if (NFH2Inventory)
        {
            // Substring(4) drops the first four characters of the enum name, so XXXXGlue gives
            // inventory2/glue, with _hovered, _std and _down appended; a name shorter than four
            // characters throws.
            texturePath = Folder2 + Type.ToString().Substring(4).ToLower();

            IconHov = Resources.Load(texturePath + Hovered2) as Texture;
            IconNorm = Resources.Load(texturePath + Normal2) as Texture;
            IconPres = Resources.Load(texturePath + Pressed2) as Texture;
        }
        else
        {
            // Same scheme with three characters dropped: XXXGlue gives inventory/I_glue_norm and
            // its _hov and _pres variants.
            texturePath = Folder + Type.ToString().Substring(3).ToLower();

            IconHov = Resources.Load(texturePath + Hovered) as Texture;
            IconNorm = Resources.Load(texturePath + Normal) as Texture;
            IconPres = Resources.Load(texturePath + Pressed) as Texture;
        }

        // In reload mode the primed keys are used, and WrongZoneTooltip keeps the value it was
        // given earlier.
        if (!reload)
        {
            NameString = LocalizationManager.GetString(NameStringCode);
            DescriptionString = LocalizationManager.GetString(DescriptionStringCode);
            WrongZoneTooltip = LocalizationManager.GetString(WrongZoneTooltipCode);
        }
        else
        {
            NameString = LocalizationManager.GetString(PrimedNameStringCode);
            DescriptionString = LocalizationManager.GetString(PrimedDescriptionStringCode);
        }
    }

    /// <summary>
    /// Icons are reloaded for the new type's name before the primed texts are localized.
    /// </summary>
    internal void ChangeType(InventoryType PrimedInventoryType)
    {
        Type = PrimedInventoryType;
        Initialize(true);
    }
}
