/*
 * Runs each language tool by adding it as a component in the Entry scene, with its fields given on
 * the add command. The tests then read what the tool wrote into a temporary folder. Data builds an
 * @-prefixed absolute path under the test output's Data folder. The constructor creates a new
 * folder for each test instance, and Dispose deletes it before the base teardown runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The language-file tools and debug components, added in Entry as a user would, on the files under Data/.</summary>
	public class LanguageToolTests : TestWorld, IDisposable
	{
		/// <summary>
		/// The marker written for a key whose text the XML lacks; tests compare whole lines against
		/// it.
		/// </summary>
		const string Missing = "@@@@@@@@@@@@---MISSING---@@@@@@@@@@@@";
		/// <summary>
		/// A new GUID per test instance keeps outputs apart, and the trailing slash lets a file
		/// name be appended directly.
		/// </summary>
		readonly string mOut = Path.Combine(Path.GetTempPath(), "language-tools-" + Guid.NewGuid().ToString("N")) + "/";

		public LanguageToolTests()
		{
			Directory.CreateDirectory(mOut);
		}

		void IDisposable.Dispose()
		{
			Directory.Delete(mOut, true);
			// Runs the base class Dispose after the folder has been removed.
			Dispose();
		}

		static string Data(string name) => "@" + Path.Combine(AppContext.BaseDirectory, "Data", name);

		/// <summary>Adds the tool in Entry, writing to FileName in the temp folder.</summary>
		void Run(string tool, string fileName, string fields)
		{
			Play("Entry", "add " + tool + " " + fields + " Path=" + mOut + " FileName=" + fileName);
		}

		string[] Lines(string fileName) => File.ReadAllLines(mOut + fileName);

		/// <summary>Each string element of an XML the tool wrote, as "text,xml,line".</summary>
		string[] Entries(string fileName) =>
			XDocument.Load(mOut + fileName).Descendants("string").Select(e => e.Attribute("text").Value + "," + e.Attribute("xml").Value + "," + e.Attribute("line").Value).ToArray();

		[Fact]
		public void LangCreatorWritesTemplateIdsWithTheTextsTheyNumber()
		{
			Run("LangCreator", "lang.txt", "LangXmlFile=" + Data("lang.xml") + " TemplateFile=" + Data("template.xml"));

			// Each line is KEY<>text and the file ends with an empty line; CREDITS gets 44 @
			// characters in place of a text.
			Assert.Equal(new[] { "PLAY<>Play", "QUIT<>Quit", "CREDITS<>" + new string('@', 44), "" }, Lines("lang.txt"));
		}

		[Fact]
		public void TemplateLangCreatorListsEveryKeyOfTheLoadedLanguage()
		{
			Run("TemplateLangCreator", "template.txt", "XmlFile=" + Data("old-lang.xml"));

			string[] lines = Lines("template.txt");
			// One line per dictionary key, plus the trailing empty line.
			Assert.Equal(LocalizationManager.GetDictionary().Count + 1, lines.Length);
			Assert.Contains("LOADING<>Loading...", lines);
		}

		[Fact]
		public void TemplateLangCreatorMarksTutorialBeforeNewBeforeMissing()
		{
			Play("Entry");
			// TUT_WALK and MINCOINS get a text that old-lang.xml holds, GONE one it lacks. The
			// expected lines show that the tutorial mark wins over the new-key mark, and both win
			// over missing.
			LocalizationManager.GetDictionary()["TUT_WALK"] = "Loading...";
			LocalizationManager.GetDictionary()["MINCOINS"] = "Loading...";
			LocalizationManager.GetDictionary()["GONE"] = "Nothing like the others";

			Host.Execute("add TemplateLangCreator XmlFile=" + Data("old-lang.xml") + " Path=" + mOut + " FileName=t.txt");

			string[] lines = Lines("t.txt");
			Assert.Contains("TUT_WALK<>@@@@@@@@@@@@---TUTORIAL---@@@@@@@@@@@@", lines);
			Assert.Contains("MINCOINS<>@@@@@@@@@@@@---NEW KEY---@@@@@@@@@@@@", lines);
			Assert.Contains("GONE<>" + Missing, lines);
		}

		[Theory]
		[InlineData("Loading.1234", "Loading.1234")]
		[InlineData("Loading.12345", Missing)]
		public void TemplateLangCreatorKeepsATextWithinFourEditsOfTheXml(string text, string written)
		{
			Play("Entry");
			LocalizationManager.GetDictionary()["NEAR"] = text;

			Host.Execute("add TemplateLangCreator XmlFile=" + Data("old-lang.xml") + " Path=" + mOut + " FileName=t.txt");

			Assert.Contains("NEAR<>" + written, Lines("t.txt"));
		}

		[Fact]
		public void TemplateXmlCreatorNumbersEachKeyOfTheLoadedLanguageByItsTextInTheXml()
		{
			Run("TemplateXMLCreator", "template.xml", "XmlFile=" + Data("texts.xml"));

			string[] ids = XDocument.Load(mOut + "template.xml").Descendants("string").Select(e => e.Attribute("id").Value + "," + e.Attribute("number").Value).ToArray();
			Assert.Contains("LOADING,0", ids);
			Assert.Contains("T_APPNAME,1", ids);
			Assert.DoesNotContain(ids, id => id.StartsWith("RESTART_MESSAGE"));
		}

		[Fact]
		public void XmlDiffKeepsTheLanguageStringsWhosePlaceIsInTheTemplate()
		{
			Run("XMLDiff", "diff.xml", "LangXmlFile=" + Data("lang.xml") + " TemplateFile=" + Data("diff-template.xml"));

			Assert.Equal(new[] { "Play,0,0", "Quit,1,0" }, Entries("diff.xml"));
		}

		[Fact]
		public void XmlMergeNumbersEachTextByFileAndPlaceAndDropsDoublesAndEmptyOnesWhenAsked()
		{
			Run("XMLMerge", "all.xml", "XmlFiles=" + Data("menu.xml") + "," + Data("hud.xml"));
			Host.Execute("add XMLMerge XmlFiles=" + Data("menu.xml") + "," + Data("hud.xml") + " WithDoubles=false Path=" + mOut + " FileName=unique.xml");

			Assert.Equal(7, Entries("all.xml").Length);
			Assert.Equal(new[] { "Play,0,0", "Options,0,1", "Quit,0,2", "Score,1,0", "Time,1,3" }, Entries("unique.xml"));
		}

		[Fact]
		public void XmlGetNoDoublesTakesTheTextsOfTheDoublesFileAtThePlacesOfTheOtherOne()
		{
			Run("XMLGetNoDoubles", "fr.xml", "LangWithDoubles_File=" + Data("doubles-fr.xml") + " LangWithNoDoubles_File=" + Data("nodoubles.xml"));

			// The texts come from the doubles file, while the xml and line numbers match the
			// places in the no-doubles file.
			Assert.Equal(new[] { "Jouer,0,0", "Options,0,1", "Quitter,0,2", "Score,1,0", "Temps,1,3" }, Entries("fr.xml"));
		}

		[Fact]
		public void UpdateLangWithKeysTakesTheExtraValuesOfKeysTheFullFileHas()
		{
			Run("UpdateLangWithKeys", "updated.txt", "FullLang=" + Data("full.txt") + " LangWithExtraKeys=" + Data("extra.txt"));

			Assert.Equal(new[] { "PLAY<>Play", "QUIT<>Leave", "SCORE<>Score", "" }, Lines("updated.txt"));
		}

		[Fact]
		public void XmlExampleLogsTheEmptyTextsOfTheSecondFile()
		{
			Play("Entry", "add XMLExample LangFile=" + Data("lang.xml") + " Lang2File=" + Data("hud.xml"));

			Assert.Contains("[log] ---1---", Output);
		}

		[Fact]
		public void DetectLeaksDrawsTheCountOfLoadedObjectsByType()
		{
			Play("Entry", "add DetectLeaks", "wait 0.1");

			// Only active objects are counted, matching the drawn GameObject total; the tool's own
			// component shows up as DetectLeaks: 1.
			int objects = Engine.LiveObjects().Count(g => g.activeInHierarchy);
			Assert.Contains(Engine.LastFrame, d => d.Text == "UnityEngine.GameObject: " + objects);
			Assert.Contains(Engine.LastFrame, d => d.Text == "DetectLeaks: 1");
		}

		[Fact]
		public void BugTestTurnsItselfOffAfterASecondOfTheNeighbourPassingADoorHeDoesNotWalkUp()
		{
			// 14 s into Level03 the component is still enabled; 10 s later it has disabled itself.
			Play(Example.Scenes.Level03, "wait 1", "tap 500 300", "add BugTest", "wait 14");
			BugTest bug = GameObject.Find("BugTest").GetComponent<BugTest>();
			Assert.True(bug.enabled);

			Host.Execute("wait 10");
			Assert.False(bug.enabled);
		}
	}
}
