/*
 * Filters one localization XML against a template XML. Both files hold string elements whose text,
 * xml and line attributes are read into XmlContent values. An entry from LangXmlFile is kept when
 * the template contains an element with the same xml and line numbers. Kept entries keep their
 * language text and order, and CreateXML writes them into a new strings document at Path +
 * FileName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml;

public class XMLDiff : MonoBehaviour
{

    /// <summary>
    /// Holds one string element: its text attribute, its xml attribute as number and its line
    /// attribute as line.
    /// </summary>
    private struct XmlContent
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

    private struct Identifier
    {

        public string id;
        public int xmlPos;

        public Identifier(string _id, int pos){
            id = _id;
            xmlPos = pos;
        }
    }

    private const string StringsTag = "strings";
    private const string StringTag = "string";
    private const string NameTag = "name";
    private const string TextTag = "text";
    private const string XmlTag = "xml";
    private const string LineTag = "line";
    private const string IdTag = "id";
    private const string NumberTag = "number";
    private const string MissingStr = "@@@@@@@@@@@@---MISSING---@@@@@@@@@@@@";
    private const string NewKey = "@@@@@@@@@@@@---NEW KEY---@@@@@@@@@@@@";
    private const string TutorialStr = "@@@@@@@@@@@@---TUTORIAL---@@@@@@@@@@@@";
    private const int MissValue = 999999999;

    // Lang XML
    public TextAsset LangXmlFile;
    private XDocument LangDocFile;

    // Template
    public TextAsset TemplateFile;
    private XDocument TemplateDocFile;

    // Level
    public GameObject Level;

    // Lang 0
    private Dictionary<string, string> LangText;
    private List<string> NewKeys;

    // For output
    public string Path;
    public string FileName;
    private XmlNode userNode;
    private XmlAttribute attribute;

    void Start ()
    {
        LoadData();
        Main2();
    }

    /* [@@    LOAD AND SETUP   @@] */
    // LOAD
    private void LoadData()
    {

        // Load lang xml file
        LangDocFile = XDocument.Parse(LangXmlFile.ToString());

        // Load template xml file
        TemplateDocFile = XDocument.Parse(TemplateFile.ToString());

    }

    /// <summary>
    /// Descendants finds string elements at any depth in document order. An element without text,
    /// xml or line makes .Value throw, and a non-integer number makes int.Parse throw.
    /// </summary>
    private List<XmlContent> LoadEntries(XDocument document)
    {

        IEnumerable<XElement> xml = document.Descendants(StringTag);
        List<XmlContent> returnList = new List<XmlContent>();

        foreach (XElement item in xml)
        {
            returnList.Add(new XmlContent(item.Attribute(TextTag).Value, int.Parse(item.Attribute(XmlTag).Value), int.Parse(item.Attribute(LineTag).Value)));
        }

        return returnList;
    }

    // Main2
    private void Main2()
    {

        string text=string.Empty;

        List<XmlContent> list_lang = LoadEntries(LangDocFile);
        List<XmlContent> list_template = LoadEntries(TemplateDocFile);
        List<XmlContent> list_returned = new List<XmlContent>();

        foreach (XmlContent l in list_lang) {
            // The template's own text is ignored, and a duplicated pair in the language file is
            // copied once for each occurrence.
            if (Check(l.number, l.line, list_template)) {
                list_returned.Add(new XmlContent(l.text, l.number, l.line));
            }
        }

        CreateXML(list_returned);
    }

    /// <summary>
    /// Linear scan, so the whole filter costs language entries times template entries comparisons.
    /// </summary>
    private bool Check(int xml, int line, List<XmlContent> list) {

        foreach (XmlContent xc in list) {
            if (xc.number == xml && xc.line == line)
            {
                return true;
            }
        }

        return false;
    }

    private void StringToFile(string path, string filename, string text)
    {
        path += filename;
        // Writes only when no file exists at the path, and it first turns each "\n\r" sequence
        // into the literal characters \n\n.
        if (!File.Exists(path))
        {
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine(text.Replace("\n\r", "\\n\\n"));
            }
        }
    }

    /// <summary>
    /// The output uses the same element and attribute names that LoadEntries reads, so the result
    /// can be fed back in as input. XmlDocument.Save replaces any existing file at the path.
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
        doc.Save(Path + FileName);
    }
}
