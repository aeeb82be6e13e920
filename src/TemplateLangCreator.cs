/*
 * Builds a translation template at Start from the keys of LocalizationManager's current
 * dictionary, checked against the text attributes of the string elements in one XML asset. Each
 * key becomes a key<>value line: episode keys keep their text under a rebuilt name, tutorial keys
 * and the hard-coded new keys get marker text, keys whose text matches an XML text exactly or
 * within four edits keep their text, and the rest are marked missing. LoadData and LoadNewKeys
 * must run before Main2, which writes the lines to Path plus FileName when that file does not
 * exist yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Xml.Linq;



public class TemplateLangCreator : MonoBehaviour
{
    const string StringsTag = "strings";
    const string StringTag = "string";
    const string NameTag = "name";
    const string TextTag = "text";
    const string XmlTag = "xml";
    const string LineTag = "line";


    const string MissingStr = "@@@@@@@@@@@@---MISSING---@@@@@@@@@@@@";
    const string NewKey = "@@@@@@@@@@@@---NEW KEY---@@@@@@@@@@@@";
    const string TutorialStr = "@@@@@@@@@@@@---TUTORIAL---@@@@@@@@@@@@";

    public TextAsset XmlFile;
    private XDocument DocFile;
    

    public GameObject Level;

    /// <summary>
    /// Key-to-text map from LocalizationManager; its keys drive the template, and their enumeration
    /// order sets the line order.
    /// </summary>
    private Dictionary<string, string> OriginalLang;
    private List<string> NewKeys;

    public string Path;
    public string FileName;

    private int missingCount;
    private int newKeyCount;
    private int tutorialCount;

    // Use this for initialization
    void Start()
    {
        LoadData();
        LoadNewKeys();
        Main2();
    }

    void LoadData()
    {
        DocFile = XDocument.Parse(XmlFile.ToString());
        OriginalLang = LocalizationManager.GetDictionary();
    }

    void LoadNewKeys()
    {
        // Matched against dictionary keys ignoring case in Main2.
        NewKeys = new List<string>();
        NewKeys.Add("SENSIBILITYTIP");
        NewKeys.Add("SENSIBILITYDESC_PC");
        NewKeys.Add("SENSIBILITYDESC_MB");
        NewKeys.Add("LANGBUTTON");
        NewKeys.Add("LANGPT");
        NewKeys.Add("LANGEN");
        NewKeys.Add("MINCOINS");
        NewKeys.Add("UP_LEFT_SIDE_TEMPLE_ZONE208");
        NewKeys.Add("UP_RIGHT_SIDE_TEMPLE_ZONE208");
        NewKeys.Add("DOWN_LEFT_SIDE_TEMPLE_ZONE208");
        NewKeys.Add("DOWN_RIGHT_SIDE_TEMPLE_ZONE208");
        NewKeys.Add("MIDDLE_ZONE208");
        NewKeys.Add("MIDDLE_ZONE");
        NewKeys.Add("BALLOON_NAME");
        NewKeys.Add("TURBAN_DESC");
        NewKeys.Add("TURBAN_HEDGEHOG_DESC");
        NewKeys.Add("TURBAN_OCTOPUS_DESC");
    }

    List<string> LoadEntries(XDocument document)
    {
        IEnumerable<XElement> xmlStrings = document.Descendants(StringTag);

        List<string> entries = new List<string>();

        foreach (XElement element in xmlStrings)
        {
            // Only the text attribute is kept; element names and other attributes play no part in
            // matching.
            entries.Add(element.Attribute(TextTag).Value);
        }
        return entries;
    }

    void Main2()
    {
        StringBuilder stringBuilder = new StringBuilder();


        List<string> xml = LoadEntries(DocFile);
        List<string> template = new List<string>();

        foreach(string key in OriginalLang.Keys)
        {
            // The checks run in this order and the first that applies decides the line, so a key
            // starting with TUT that is also in NewKeys gets the tutorial marker.
            int lastEp = KeyIsEpisode(key);
            if(lastEp != -1)
            {
                // Episode keys are written rebuilt from the parsed number and last character, so
                // "L07a" is written as "L7a" with the text of "L07a".
                template.Add("L" + lastEp + GetLastCharOf(key) + "<>" + OriginalLang[key]);
                continue;
            }
            if(IsTutorial(key))
            {
                template.Add(key + "<>" + TutorialStr);
                tutorialCount++;
                continue;
            }
            if(NewKeys.Contains(key, StringComparer.OrdinalIgnoreCase))
            {
                template.Add(key + "<>" + NewKey);
                newKeyCount++;
                continue;
            }
            // Exact match ignores case, so Play matches PLAY.
            if (xml.Contains(OriginalLang[key], StringComparer.OrdinalIgnoreCase))
            {
                template.Add(key + "<>" + OriginalLang[key]);
                continue;
            }
            else if(!SimilarString(xml, OriginalLang[key]))
            {
                template.Add(key + "<>" + MissingStr);
                // missingCount, newKeyCount and tutorialCount tally their keys; they are only
                // incremented here.
                missingCount++;
                continue;
            }
            // Reached when the text is within four edits of some XML text, so near matches keep
            // their original text just as exact matches do.
            template.Add(key + "<>" + OriginalLang[key]);
        }
        foreach (string line in template)
        {
            // Every line, including the last, ends in a single newline.
            stringBuilder.Append(line + "\n");
        }
        // Write that string to the disk. 

        StringToFile(Path, FileName, stringBuilder.ToString());
    }

    bool SimilarString(List<string> xml, string toCompare)
    {
        foreach(string xmlStr in xml)
        {
            // Under 5 means at most four edits, e.g. Colour and Color differ by 1; each comparison
            // costs the product of the two lengths and runs over the XML texts until one is close.
            if(LevenshteinDistance(xmlStr, toCompare) < 5)
            {
                return true;
            }
        }
        return false;
    }

    private void StringToFile(string path, string filename, string text)
    {
        path = path + filename;


        // An existing file is never overwritten. Each newline followed by carriage return becomes
        // the literal text \n\n.
        if (!File.Exists(path))
        {
            // Create a file to write to. 
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine(text.Replace("\n\r", "\\n\\n"));
            }
        }
    }

    /// <summary>
    /// d[i, j] is the cheapest way to turn the first i characters of s into the first j of t,
    /// taking the smallest of delete, insert and substitute, with substitution free when the
    /// characters match; kitten to sitting gives 3.
    /// </summary>
    public static int LevenshteinDistance(string s, string t)
    {
        int n = s.Length;
        int m = t.Length;
        int[,] d = new int[n + 1, m + 1];

        if (n == 0)
        {
            return m;
        }

        if (m == 0)
        {
            return n;
        }

        for (int i = 0; i <= n; d[i, 0] = i++)
            ;

        for (int j = 0; j <= m; d[0, j] = j++)
            ;

        for (int i = 1; i <= n; i++)
        {
            for (int j = 1; j <= m; j++)
            {
                int cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

                d[i, j] = Math.Min(
                    Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                    d[i - 1, j - 1] + cost);
            }
        }

        return d[n, m];
    }


    private int KeyIsEpisode (string key)
    {
        char[] arrChars = key.ToCharArray();

        // Episode keys are 3 or 4 characters starting with L: L7a gives 7, L07a gives 7, L12 gives
        // 12, and LAB gives -1.
        if (arrChars.Length < 3 || arrChars.Length > 4 || !arrChars[0].Equals('L'))
            return -1;

        int aux, aux2;
        if (int.TryParse((arrChars[1] + string.Empty), out aux) && !int.TryParse((arrChars[2] + string.Empty), out aux2))
        {
            return aux;
        }
        else if (int.TryParse((arrChars[1] + string.Empty), out aux) && int.TryParse((arrChars[2] + string.Empty), out aux2))
        {
            return (aux * 10) + aux2;
        }

        return -1;
    }

    public string GetLastCharOf(string key)
    {
        // Returns the final character as a one-character string, e.g. a for L07a.
        char[] arrChars = key.ToCharArray();
        return arrChars[arrChars.Length-1] + string.Empty;
    }

    public bool IsTutorial(string key)
    {
        char[] arrChars = key.ToCharArray();

        // Case-sensitive: keys must begin with uppercase TUT, so TUTORIAL1 counts and Tutorial1
        // does not.
        if (arrChars.Length >= 3 && arrChars[0].Equals('T') && arrChars[1].Equals('U') && arrChars[2].Equals('T'))
            return true;

        return false;
    }
}
