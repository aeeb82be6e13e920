/*
 * Rebuilds a deduplicated localization XML using texts from the full version. For each string
 * element in LangWithNoDoubles_File, Exec looks up the element in LangWithDoubles_File with the
 * same xml and line numbers and keeps that element's text. Pairs missing from the full file are
 * dropped, and the result follows the order of the deduplicated file. CreateXML writes it as a
 * strings document to Path + FileName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Xml;


public class XMLGetNoDoubles : MonoBehaviour
{

    /// <summary>
    /// One string element: its text plus its xml and line attributes parsed as integers.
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

    #region Tags
    private const string StringsTag = "strings";
    private const string StringTag = "string";
    private const string NameTag = "name";
    private const string TextTag = "text";
    private const string XmlTag = "xml";
    private const string LineTag = "line";
    private const string IdTag = "id";
    private const string NumberTag = "number";
    #endregion

    // Lang with doubles XML
    public TextAsset LangWithDoubles_File;
    private XDocument LangWithDoubles_DocFile;

    // Lang friendly XML
    public TextAsset LangWithNoDoubles_File;
    private XDocument LangWithNoDoubles_DocFile;

    // For output
    public string Path;
    public string FileName;
    private XmlNode userNode;
    private XmlAttribute attribute;


    /* [@@    LOAD AND SETUP   @@] */
    // LOAD
    private void LoadData()
    {

        // Load lang xml file
        LangWithDoubles_DocFile = XDocument.Parse(LangWithDoubles_File.ToString());
        LangWithNoDoubles_DocFile = XDocument.Parse(LangWithNoDoubles_File.ToString());
    }

    /// <summary>
    /// Each string element needs integer xml and line attributes, otherwise int.Parse or the
    /// missing attribute throws.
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


    /* [@@    EXECUTE   @@] */
    void Start()
    {
       
        LoadData();
        Exec();
    }

    private void Exec()
    {
        List<XmlContent> list_with_double = LoadEntries(LangWithDoubles_DocFile);
        List<XmlContent> list_no_double = LoadEntries(LangWithNoDoubles_DocFile);

        // nova lista vai guardar tudo que for diferente.
        List<XmlContent> lst_diff = new List<XmlContent>();

        foreach (XmlContent xc in list_no_double) {
            XmlContent xc_returned = Check(xc.number, xc.line, list_with_double);

            // (-1, -1) is the not-found marker returned by Check, so a real element with those two
            // numbers would also be dropped.
            if (xc_returned.number != -1 && xc_returned.line != -1)
            {
                lst_diff.Add(xc_returned);
            }
        }

        CreateXML(lst_diff);
    }

    /// <summary>
    /// Returns the first element with the same pair, so when the full file repeats a pair only its
    /// first text is used.
    /// </summary>
    private XmlContent Check(int xml, int line, List<XmlContent> list_with_double)
    {

        foreach (XmlContent xc in list_with_double)
        {
            if (xc.number == xml && xc.line == line)
            {
                return xc;
            }
        }

        return new XmlContent(string.Empty, -1, -1);
    }

    /// <summary>
    /// Same element and attribute layout as the inputs. Any existing file at Path + FileName is
    /// replaced by XmlDocument.Save.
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
