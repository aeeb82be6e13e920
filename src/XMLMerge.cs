/*
 * Merges the text attributes of every string element across several XML assets into one strings
 * document. Each kept text is tagged with the index of its source file in XmlFiles as xml and its
 * position among that file's string elements as line. These are the attributes that XMLDiff and
 * XMLGetNoDoubles match on. With WithDoubles off, empty texts and texts already taken from an
 * earlier position are skipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml;

public class XMLMerge : MonoBehaviour {

    private struct XmlContent {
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


    private const string StringsTag = "strings";
    private const string StringTag = "string";
    private const string NameTag = "name";
    private const string TextTag = "text";
    private const string XmlTag = "xml";
    private const string LineTag = "line";

    /// <summary>
    /// Array order fixes the number written to each entry's xml attribute.
    /// </summary>
    public TextAsset[] XmlFiles;
    private XDocument[] DocFiles;

    // For output
    public string Path;
    public string FileName;
    private XmlNode userNode;
    private XmlAttribute attribute;
	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, setting this to true keeps every entry, including
	/// empty and repeated texts.
	/// </summary>
	public bool WithDoubles = true; //if you want to merge with doubles or not

    void Start () {
        LoadData();
        Main2();		                        
	}

    /* [@@    LOAD AND SETUP   @@] */ 
    // LOAD
    private void LoadData() {

        DocFiles = new XDocument[XmlFiles.Length];

        for (int i = 0; i < DocFiles.Length; i++)
        {
            DocFiles[i] = XDocument.Parse(XmlFiles[i].ToString());
        }

    }

    /// <summary>
    /// Elements without a text attribute make .Value throw.
    /// </summary>
    private List<string> LoadEntries(XDocument document) {

        List<string> returnList;
        IEnumerable<XElement> xml = document.Descendants(StringTag);
        returnList = new List<string>();

        foreach (XElement item in xml)
        {
            returnList.Add(item.Attribute("text").Value); 
        }

        return returnList;
    }


    // Diferences
    private List<XmlContent> CompareXML() {

        List<string>[] lists = new List<string>[DocFiles.Length];

        for (int i = 0; i < DocFiles.Length; i++)
        {
            lists[i] = LoadEntries(DocFiles[i]);
        }

        List<string> doubles = new List<string>();
        List<XmlContent> diffs = new List<XmlContent>();

        for (int i=0; i<lists.Length; i++)
        {

            // j is the 0-based position among this file's string elements, not a text line number.
            for (int j = 0; j < lists[i].Count; j++)
            {
					
                // Example with WithDoubles off: file 0 has ["A", ""] and file 1 has ["A", "B"];
                // the result is (A, 0, 0) and (B, 1, 1). With it on, all four entries are kept.
                if (WithDoubles || !lists[i][j].Equals(string.Empty) && !doubles.Contains(lists[i][j]))
                {
                    doubles.Add(lists[i][j]);
                    diffs.Add(new XmlContent(lists[i][j], i, j));
                }
                
            }
        }                      

        // Logs how many entries will be written.
        Debug.Log(diffs.Count);

        return diffs;
    }

    /// <summary>
    /// String.Compare with two arguments uses a culture-sensitive comparison and returns 0 only
    /// when the strings compare as equal.
    /// </summary>
    private bool ExistsInsideOf(string stringToSearch, List<string> list) {

        foreach (string s in list) {
            if (String.Compare(s, stringToSearch) == 0)
            {
                return true;
            }
        }
        return false;
    }

    // Main2
    private void Main2() {

        List<XmlContent> returned = CompareXML();

        foreach (XmlContent xc in returned) {
                                    
        }
        
        CreateXML(returned);
    }

    /// <summary>
    /// Writes one string element per entry with text, xml and line attributes in merge order. An
    /// existing file at Path + FileName is replaced.
    /// </summary>
    private void CreateXML(List<XmlContent> stringsToXML)
    {
        // Cria xml e strings iniciais
        XmlDocument doc = new XmlDocument();
        XmlNode stringsTag = doc.CreateElement(StringsTag);
        doc.AppendChild(stringsTag);
 
        // Preenchimento com o XML final
        foreach (XmlContent item in stringsToXML)
        {
            
            // Create a new node.
            userNode = doc.CreateElement(StringTag);

            // Set its value
            attribute = doc.CreateAttribute(TextTag);
            attribute.Value = item.text;
            userNode.Attributes.Append(attribute);

            // Set its value
            attribute = doc.CreateAttribute(XmlTag);
            attribute.Value = Convert.ToString(item.number);
            userNode.Attributes.Append(attribute);

            // Set its value
            attribute = doc.CreateAttribute(LineTag);
            attribute.Value = Convert.ToString(item.line);
            userNode.Attributes.Append(attribute);

            stringsTag.AppendChild(userNode);
        }
        doc.Save(Path+FileName);
    }
}    
