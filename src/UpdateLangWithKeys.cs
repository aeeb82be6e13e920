/*
 * Merges two key/value language text files and writes one output file. Both assets are parsed the
 * same way: blank lines and lines starting with ';' are skipped, and each remaining line is split
 * on '<' and '>' into a key and a value. The output keeps the key order and entry count of
 * FullLang. Each row's value is taken from LangWithExtraKeys when that file has the same key, and
 * keys found only in LangWithExtraKeys are left out. The result is written as key<>value lines to
 * Path + FileName, but only if that file does not yet exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;

public class UpdateLangWithKeys : MonoBehaviour {


    public TextAsset FullLang;
    public TextAsset LangWithExtraKeys;
    public List<LangRow> ListFullLang;
    public List<LangRow> ListLangWithExtraKeys;
    public List<LangRow> ListOutputLang;
    /// <summary>
    /// Concatenated directly with FileName, so it must end with a path separator.
    /// </summary>
    public string Path;
    public string FileName;
    

    void Start () {

        ListFullLang = new List<LangRow>();
        ListLangWithExtraKeys = new List<LangRow>();
        ListOutputLang = new List<LangRow>();

        LoadDataFullLang();
        LoadDataLangWithExtraKeys();

        Exec();
        SaveFile();
        
	}

    private void LoadDataFullLang()
    {
        
        string line;
        string[] s = new string[2];
        // Empty parts are removed, so "Title<Hello>" and "Title<>Hello" both give ["Title",
        // "Hello"], which is also the format SaveFile writes. A line with an empty value or an
        // extra '<' or '>' gives a count other than 2 and is logged and skipped.
        char[] separator = new char[2] { '<', '>' };

        // Leitura dos nomes
        using (StreamReader file = new StreamReader(new MemoryStream(FullLang.bytes)))
        {

            // Lista com os nomes
            while (!file.EndOfStream)
            {
                line = file.ReadLine();
                if ((!string.IsNullOrEmpty(line)) && (!line.StartsWith(";")))
                {
                    s = line.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
                    if(s.Length == 2) {
                        ListFullLang.Add(new LangRow(s[0],s[1]));
                    }
                    else {
                        Debug.LogError("File is corrupted");
                    }
                }
            }
        }
    }

    private void LoadDataLangWithExtraKeys()
    {

        string line;
        string[] s = new string[2];
        char[] separator = new char[2] { '<', '>' };

        // Leitura dos nomes
        using (StreamReader file = new StreamReader(new MemoryStream(LangWithExtraKeys.bytes), System.Text.Encoding.UTF8))
        {
            // Lista com os nomes
            while (!file.EndOfStream)
            {
                line = file.ReadLine();
                if ((!string.IsNullOrEmpty(line)) && (!line.StartsWith(";")))
                {
                    s = line.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
                    if (s.Length == 2)
                    {
                        ListLangWithExtraKeys.Add(new LangRow(s[0], s[1]));
                    }
                    else
                    {
                        Debug.LogError("File is corrupted");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Example: FullLang has A=1 and B=2, and the extra file has B=9 and C=3; the output is A=1 and
    /// B=9, and C is dropped.
    /// </summary>
    private void Exec()
    {
        foreach (LangRow lr in ListFullLang)
        {
            LangRow tempLR = CheckKeyExistOnExtraKeys(lr.GetKey());
            // "00" marks "not found", so a real key "00" in the extra file is treated as missing
            // and the FullLang row is kept.
            if (!tempLR.GetKey().Equals("00"))
            {
                ListOutputLang.Add(tempLR);
            }
            else {
                ListOutputLang.Add(lr);
            }
        }
    }

    private LangRow CheckKeyExistOnExtraKeys(string key)
    {
        // Linear search that returns the first row with the key, so a duplicate key in the extra
        // file never wins over the earlier one.
        foreach (LangRow lr in ListLangWithExtraKeys)
        {
            if(lr.GetKey() == key) {
                return lr;
            }
        }

        return new LangRow("00","00");
    }

    private void SaveFile()
    {

        string finalText = string.Empty;

        foreach (LangRow lr in ListOutputLang) {
            finalText += lr.GetKey() + "<>" + lr.GetValue() + Environment.NewLine;
        }
        StringToFile(Path, FileName, finalText);

    }

    private void StringToFile(string path, string filename, string text)
    {

        path+=filename;
        // If the file already exists nothing is written and nothing is reported.
        if (!File.Exists(path))
        {
            using (StreamWriter sw = File.CreateText(path))
            {
                // Each newline-space-newline sequence becomes the literal characters \n\n, and
                // WriteLine adds one more line break after the text.
                sw.WriteLine(text.Replace("\n \n","\\n\\n"));
            }
        }
    }

    public struct LangRow
    {

        private string key;
        private string value;

        public LangRow(string _key,string _value) {
            key = _key;
            value = _value;
        }

        public string GetKey() {
            return key;
        }

        public string GetValue() {
            return value;
        }

    }
}
