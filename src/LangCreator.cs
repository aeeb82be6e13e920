/*
 * Rebuilds a key-to-text listing at Start from two XML text assets: a template of string elements
 * with id and number attributes, and a language file of string elements with text, xml and line
 * attributes. Each template id is paired with the language text at the list index its number
 * gives, or with a marker when the number is MissValue, and the lines are written to Path plus
 * FileName. The class also carries an XML writer for identifier lists, an edit-distance function
 * and helpers for reading episode-style keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using System.Xml;
using System.Xml.Linq;

public class LangCreator : MonoBehaviour {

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
    /// <summary>
    /// Template number meaning the id has no language text.
    /// </summary>
    const int MissValue = 999999999;

    public TextAsset LangXmlFile;
    private XDocument LangDocFile;

    public TextAsset TemplateFile;
    private XDocument TemplateDocFile;
    

    public GameObject Level;

    private Dictionary<string, string> LangText;
    private List<string> NewKeys;

    public string Path;
    public string FileName;

    private XmlNode userNode;
    private XmlAttribute attribute;

    /// <summary>
    /// One language entry; number and line come from the xml and line attributes.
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
    /// One template entry; xmlPos is an index into the language entry list.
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

    // Use this for initialization
    void Start () {
        // Both documents must be parsed before Main2 reads them.
        LoadData();
        Main2();
    }

    void LoadData()
    {
        LangDocFile = XDocument.Parse(LangXmlFile.ToString());
        TemplateDocFile = XDocument.Parse(TemplateFile.ToString());
    }

    List<XmlContent> LoadEntries(XDocument document)
    {
        IEnumerable<XElement> xmlStrings = document.Descendants(StringTag);

        List<XmlContent> entries = new List<XmlContent>();

        foreach (XElement element in xmlStrings)
        {
            // Entries keep document order, which is what template numbers index; a missing
            // attribute or a non-integer xml or line value throws.
            entries.Add(new XmlContent(element.Attribute(TextTag).Value, int.Parse(element.Attribute(XmlTag).Value), int.Parse(element.Attribute(LineTag).Value)));
        }
        return entries;
    }
    List<Identifier> LoadEntries2(XDocument document)
    {
        IEnumerable<XElement> xmlStrings = document.Descendants(StringTag);

        List<Identifier> entries = new List<Identifier>();

        foreach (XElement element in xmlStrings)
        {
            entries.Add(new Identifier(element.Attribute(IdTag).Value, int.Parse(element.Attribute(NumberTag).Value)));
        }
        return entries;
    }

    void Main2()
    {
        string byPass = String.Empty;
        int a, b;
        string xmlTxt = string.Empty;


        List<Identifier> template = LoadEntries2(TemplateDocFile);
        List<XmlContent> xml = LoadEntries(LangDocFile);

        foreach (Identifier identifier in template)
        {
            if (identifier.xmlPos != MissValue)
            {
                // xmlPos counts from zero over the language entries, so number 0 picks the first
                // string element; a number past the end throws ArgumentOutOfRangeException.
                xmlTxt += identifier.id + "<>" + xml[identifier.xmlPos].text + Environment.NewLine;
            }
            else
            {
                xmlTxt += identifier.id + "<>" + "@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@" + Environment.NewLine;
            }
        }

        // The listing is one string with an id<>text line per template entry, in template order.
        StringToFile(Path, FileName, xmlTxt);
    }

    void CreateXML(List<Identifier> stringsToXML)
    {



        // Produces a strings root with one string child carrying id and number attributes per
        // identifier; the userNode and attribute fields are reused for each child.
        XmlDocument doc = new XmlDocument();
        XmlNode root = doc.CreateElement(StringsTag);
        doc.AppendChild(root);

        foreach (Identifier identifier in stringsToXML)
        {
            userNode = doc.CreateElement(StringTag);
            attribute = doc.CreateAttribute(IdTag);
            attribute.Value = identifier.id;
            userNode.Attributes.Append(attribute);

            attribute = doc.CreateAttribute(NumberTag);
            attribute.Value = Convert.ToString(identifier.xmlPos);
            userNode.Attributes.Append(attribute);

            root.AppendChild(userNode);
        }

        // Path and FileName are joined without a separator, so Path has to end with one.
        doc.Save(Path + FileName);
    }

    /// <summary>
    /// Edit distance: d[i, j] holds the fewest single-character inserts, deletes or substitutions
    /// turning the first i characters of s into the first j of t; kitten to sitting gives 3. An
    /// empty string returns the other's length.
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

        // First column and row: turning a prefix into or from the empty string costs its length.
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


    /// <summary>
    /// Reads keys starting with L: one digit then a non-digit returns that digit, two digits return
    /// the two-digit number, so L7a gives 7 and L12b gives 12; keys longer than four characters or
    /// of other shapes give -1.
    /// </summary>
    private int KeyIsEpisode(string key)
    {
        char[] arrChars = key.ToCharArray();

        if (arrChars.Length < 0 || arrChars.Length > 4 || !arrChars[0].Equals('L'))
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
        char[] arrChars = key.ToCharArray();
        return arrChars[arrChars.Length - 1] + string.Empty;
    }

    private void StringToFile(string path, string filename, string text)
    {
        path = path + filename;

        // An existing file is never overwritten; nothing is written then. Each newline, space,
        // newline run becomes the literal text \n\n.
        if (!File.Exists(path))
        {
            // Create a file to write to. 
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine(text.Replace("\n \n", "\\n\\n"));
            }
        }
    }
}
