/*
 * Maps each key of the loaded language dictionary to the position of its text among the string
 * elements of XmlFile, and saves those pairs as a new XML file. Start runs LoadData, which parses
 * XmlFile and fetches the dictionary, then Main2. Main2 reads every string element in document
 * order, logs an indexed listing and looks up each dictionary value with SearchString. Keys that
 * match become Identifier pairs, which CreateXML writes as string elements with id and number
 * attributes. Keys with no match are appended to MissingStrings. The fields userNode and attribute
 * are scratch state that CreateXML reuses for each element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Xml;
using System.Xml.Linq;

public class TemplateXMLCreator : MonoBehaviour
{

    const string StringsTag = "strings";
    const string StringTag = "string";
    const string NameTag = "name";
    const string TextTag = "text";
    const string XmlTag = "xml";
    const string LineTag = "line";
    const string IdTag = "id";
    const string NumberTag = "number";


    const string MissingStr = "@@@@@@@@@@@@---MISSING---@@@@@@@@@@@@";
    const string NewKey = "@@@@@@@@@@@@---NEW KEY---@@@@@@@@@@@@";
    const string TutorialStr = "@@@@@@@@@@@@---TUTORIAL---@@@@@@@@@@@@";
    

    public TextAsset XmlFile;
    private XDocument DocFile;
    

    public GameObject Level;

    private Dictionary<string, string> LangText;
    private List<string> NewKeys;

    public string Path;
    public string FileName;

    private XmlNode userNode;
    private XmlAttribute attribute;

    /// <summary>
    /// One string element of XmlFile: its text attribute, its xml attribute parsed into number, and
    /// its line attribute parsed into line.
    /// </summary>
    struct XmlContent
    {
        public string text;
        public int number;
        public int line;

        public XmlContent(string t, int n, int l)
        {
            text = t;
            number = n;
            line = l;
        }
    }

    /// <summary>
    /// Pairs a language key with the index of its matching entry in the list that LoadEntries
    /// returns; CreateXML writes xmlPos as the number attribute.
    /// </summary>
    struct Identifier
    {
        public string id;
        public int xmlPos;
        public Identifier(string _id, int pos)
        {
            id = _id;
            xmlPos = pos;
        }
    }

    /// <summary>
    /// Both accumulate newline-ended records: GuessedStrings holds
    /// key&lt;&gt;text&lt;L-X&gt;xmlText for fuzzy matches, and MissingStrings holds
    /// key&lt;&gt;value for keys with no match.
    /// </summary>
    string GuessedStrings = string.Empty;
    string MissingStrings = string.Empty;

    // Use this for initialization
    void Start()
    {
        LoadData();
        Main2();
    }

    void LoadData()
    {
        DocFile = XDocument.Parse(XmlFile.ToString());
        LangText = LocalizationManager.GetDictionary();
    }

    List<XmlContent> LoadEntries(XDocument document)
    {
        IEnumerable<XElement> xmlStrings = document.Descendants(StringTag);

        List<XmlContent> entries = new List<XmlContent>();

        foreach (XElement element in xmlStrings)
        {
            // Every string element needs text, xml and line attributes; a missing one throws on
            // .Value or int.Parse, and a non-numeric xml or line value throws a FormatException.
            entries.Add(new XmlContent(element.Attribute(TextTag).Value, int.Parse(element.Attribute(XmlTag).Value), int.Parse(element.Attribute(LineTag).Value)));
        }
        return entries;
    }

    void Main2()
    {
        string byPass = String.Empty;
        int xmlIndex;
        string xmlTxt = string.Empty;

        List<Identifier> template = new List<Identifier>();
        List<XmlContent> xml = LoadEntries(DocFile);
       
        // Lists every language entry by its position, the same indices that template number
        // attributes refer to.
        for (int i = 0; i < xml.Count; i++)
        {
            xmlTxt += i + "<>" + xml[i].text + "\n";
        }

        Debug.Log(xmlTxt);

        // Each key of the loaded language gets the position of its text in the XML.
        foreach (KeyValuePair<string, string> entry in LangText)
        {
            // Each search is independent, so several keys can get the same index when their texts
            // are equal or close.
            xmlIndex = SearchString(xml, entry.Value, entry.Key);
            if (xmlIndex >= 0)
                template.Add(new Identifier(entry.Key, xmlIndex));
            else
                MissingStrings += entry.Key + "<>" + entry.Value + "\n";
        }
        CreateXML(template);
    }

    int SearchString(List<XmlContent> xml, string toSearch, string key)
    {
        // Returns the lowest matching index, so with repeated texts the earliest entry wins; for
        // example, "Play" matches "play" exactly, while against "Plays" it has distance 1 and is
        // accepted as a guess.
        for(int i = 0; i < xml.Count;i++)
        {

            if (xml[i].text.Equals(toSearch, StringComparison.OrdinalIgnoreCase))
                return i;
            // An edit distance below 2 is accepted as a match and logged in GuessedStrings for
            // manual checking; an exact case-insensitive match is tried first on each entry.
            if (LevenshteinDistance(xml[i].text, toSearch) < 2)
            {
                GuessedStrings += key +"<>" + toSearch + "<L-X>" + xml[i].text + "\n";
                return i;
            }
        }
        return -1;
    }

    string CheckForKey(string value)
    {
        // Returns the key of the first entry whose text contains value, or null when none does;
        // LangText must be filled before calling.
        return LangText.FirstOrDefault(x => (x.Value.Contains(value))).Key;
    }

    void CreateXML(List<Identifier> stringsToXML)
    {
       


        XmlDocument doc = new XmlDocument();
        XmlNode root = doc.CreateElement(StringsTag);
        doc.AppendChild(root);

        foreach (Identifier identifier in stringsToXML)
        {
            // The same two fields are reassigned for each element; attribute is replaced after the
            // id is appended, so each attribute object is appended exactly once.
            userNode = doc.CreateElement(StringTag);
            attribute = doc.CreateAttribute(IdTag);
            attribute.Value = identifier.id;
            userNode.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(NumberTag);
            attribute.Value = Convert.ToString(identifier.xmlPos);
            userNode.Attributes.Append(attribute);

            root.AppendChild(userNode);
        }

        // Path and FileName are joined without a separator, so Path must end with one.
        doc.Save(Path + FileName);
    }

    public static int LevenshteinDistance(string s, string t)
    {
        // Dynamic programming where d[i, j] is the number of edits that turn the first i
        // characters of s into the first j of t; for example, "cat" to "cut" gives 1 through one
        // substitution. A null argument throws on Length.
        int n = s.Length;
        int m = t.Length;
        int[,] d = new int[n + 1, m + 1];

        // Step 1
        if (n == 0)
        {
            return m;
        }

        if (m == 0)
        {
            return n;
        }

        // Step 2
        for (int i = 0; i <= n; d[i, 0] = i++)
            ;

        for (int j = 0; j <= m; d[0, j] = j++)
            ;

        // Step 3
        for (int i = 1; i <= n; i++)
        {
            //Step 4
            for (int j = 1; j <= m; j++)
            {
                // Step 5
                int cost = (t[j - 1] == s[i - 1]) ? 0 : 1;

                // Step 6
                d[i, j] = Math.Min(
                    Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1),
                    d[i - 1, j - 1] + cost);
            }
        }
        // Step 7
        return d[n, m];
    }


    private int KeyIsEpisode(string key)
    {
        char[] arrChars = key.ToCharArray();

        // Same rules as the other KeyIsEpisode: at most four characters starting with L; shorter
        // keys throw on indexing.
        if (arrChars.Length < 0 || arrChars.Length > 4 || !arrChars[0].Equals('L'))
            return -1;

        int aux, aux2;
        // A digit followed by a non-digit gives a one-digit number ("L7a" gives 7); two digits
        // give a two-digit one ("L07a" gives 7, "L12" gives 12).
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
        char[] arrChars = key.ToCharArray();
        // An empty key throws an IndexOutOfRangeException here.
        return arrChars[arrChars.Length - 1] + string.Empty;
    }

    private void StringToFile(string path, string filename, string text)
    {
        path = path + filename;

        // An existing file is left untouched, so the text is written only when the path is new.
        if (!File.Exists(path))
        {
            // Create a file to write to. 
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine(text.Replace("\n\r", "\\n\\n"));
            }
        }
    }
}
