/*
 * Parses two localization XML assets and logs how many string elements in the second one have an
 * empty text attribute, in the form ---N---. Other helpers can write the last loaded texts to a
 * file, log every LocalizationManager key, or look up a key by part of its value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using System.Xml.Linq;

public class XMLExample : MonoBehaviour
{

    private const string StringTag = "string";
    private const string NameTag = "name";
    private const string TextTag = "text";
    private const string TempPath = "C:\\Users\\devuser\\Desktop\\TempFolder\\";

    // Name
    public TextAsset LangFile;
    public TextAsset Lang2File;
    private XDocument NameDoc;
    private XDocument Name2Doc;

    // Level
    public GameObject Level;
    

    // Temp Entrie
    private List<string> entries; // Guarda todas as entries lidas de um xml


    void Start ()
    {
        LoadData();
        DiferenceXML();
    }

    void Update()
    {

    }

    private void LoadData()
    {

        NameDoc = XDocument.Parse(LangFile.ToString());
        Name2Doc = XDocument.Parse(Lang2File.ToString());
    }

    /// <summary>
    /// Replaces the shared entries field on every call, so after DiferenceXML it holds the second
    /// document's texts.
    /// </summary>
    private List<string> LoadEntries(XDocument document)
    {

        IEnumerable<XElement> xml = document.Descendants(StringTag);
        entries = new List<string>();

        foreach (XElement item in xml)
        {
            entries.Add(item.Attribute(TextTag).Value);
        }

        return entries;
    }

    /// <summary>
    /// Each text is followed by '\n'. ToFile writes nothing if the target file already exists.
    /// </summary>
    private void SaveEntries() {
        string text = string.Empty;
        foreach (String s in entries) {
            text = text + s + '\n'  ;
        }
        ToFile(TempPath, "Tempo.txt", text);
    }

    private void CompareStrings()
    {

        Dictionary<string, string>.KeyCollection keyColl = LocalizationManager.GetDictionary().Keys;

        foreach (string s in keyColl) {
            Debug.Log(s);
        }

    }

    /// <summary>
    /// Returns the key of the first dictionary entry whose value contains the given text, or null
    /// when none match, because FirstOrDefault then yields a default pair. Dictionary enumeration
    /// order decides which match counts as first.
    /// </summary>
    private string CheckForKey(string value) { 
        return LocalizationManager.GetDictionary().FirstOrDefault(x => x.Value.Contains(value)).Key; // Retorna a Key de um value       
    }

    private void ToFile(string path, string filename, string text) {
        path += filename;
        if (!File.Exists(path))
        {
            using (StreamWriter sw = File.CreateText(path))
            {
                sw.WriteLine(text);
            }
        }
    }

    private void Diference() {

        string diference = string.Empty;

    }

    private void DiferenceXML() {

        string text = string.Empty;
        int emptyCount = 0;

        // Guardar os valores de cada xml
        List <string> entries1 = LoadEntries(NameDoc);
        List <string> entries2 = LoadEntries(Name2Doc);

        // Count empty texts
        foreach (string e in entries2) {
            // Counts empty text attributes, not repeated ones.
            if (e.Equals(string.Empty)) {
                emptyCount++;
            }
        }
        // Example: texts "", "A" and "" log ---2---.
        Debug.Log("---" + emptyCount + "---");

    }

    private void XMLtoList() {

        // Guardar os valores de cada xml
        List<string> entries1 = LoadEntries(NameDoc);

    }

}
