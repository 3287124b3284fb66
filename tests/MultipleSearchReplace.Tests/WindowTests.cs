/*
 * Drives the main window in a separate process for each test, through the scenarios named in the
 * first argument of Build.RunWindow. The second argument is the run's home folder, where settings,
 * projects and registry files land. The fourth is the button that answers message boxes, and the
 * rest are the program's arguments. Folder and SearchFolder build small file trees for these runs.
 * Results turns a printed "LABEL: names" line into a sorted array, so the checks do not depend on
 * the order in which results are listed.
 */
using System.IO;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// The main window's jobs, each run through tests/WindowDriver in a process of its own.
	/// </summary>
	public class WindowTests
	{
		/// <summary>
		/// a.txt holds "cat" on both lines, sub/b.txt holds it twice, and c.txt has none, so the
		/// scenarios can tell matches, subfolders and non-matches apart.
		/// </summary>
		static string Folder()
		{
			string dir = Build.TempDir();
			Directory.CreateDirectory(Path.Combine(dir, "sub"));
			File.WriteAllText(Path.Combine(dir, "a.txt"), "hello cat\nthe cat sat\n");
			File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "a cat\nand a cat\n");
			File.WriteAllText(Path.Combine(dir, "c.txt"), "dog\n");
			return dir;
		}

		[Fact]
		public void FindListsTheFilesAndShowsMatchesContextAndEditor()
		{
			Assert.Equal(0, Build.RunWindow("FindAndShowResults", Build.TempDir(), out string output, null, Folder()));
			// a.txt also contains "cat" but is not listed, so the scenario's search is narrower
			// than the term alone.
			Assert.Contains("RESULT: b.txt 2,0", output);
			Assert.DoesNotContain("RESULT: a.txt", output);
			Assert.DoesNotContain("RESULT: c.txt", output);
			Assert.Contains("TAB: Results", output);
			Assert.Contains("MATCHES: 2", output);
			Assert.Contains("CONTEXT: a cat|and a cat", output);
			Assert.Contains("EDITOR: a cat|and a cat|", output);
			Assert.Contains("EDITOR WINDOW: []", output);
		}

		[Fact]
		public void FindRefusesNoPathAnEmptyTermAndAnInvalidPattern()
		{
			Assert.Equal(0, Build.RunWindow("FindMistakes", Build.TempDir(), out string output, null, Folder()));
			Assert.Contains("MESSAGE: Please specify one or more paths that will be included in your search", output);
			Assert.Contains("MESSAGE: Please enter text to find", output);
			Assert.Contains("MESSAGE: Invalid regular expression in find criteria", output);
			// Each refusal has to stop the search before any result is listed.
			Assert.DoesNotContain("RESULT:", output);
		}

		[Fact]
		public void ReplaceInTheSelectedFileKeepsABackupThatUndoPutsBack()
		{
			string dir = Folder();
			Assert.Equal(0, Build.RunWindow("ReplaceAndUndo", Build.TempDir(), out string output, "Yes", dir));
			// Lines are printed joined by "|": "hello cat\nthe cat sat\n" with cat replaced by dog
			// reads "hello dog|the dog sat|".
			Assert.Contains("REPLACED: hello dog|the dog sat|", output);
			Assert.Contains("BACKUP: True", output);
			Assert.Contains("UNDONE: hello cat|the cat sat|", output);
		}

		[Fact]
		public void AProjectOfTwoPairsComesBackInANewStart()
		{
			string dir = Folder();
			string home = Build.TempDir();
			Assert.Equal(0, Build.RunWindow("SaveProject", home, out string output, null, dir));
			Assert.DoesNotContain("MESSAGE:", output);
			// Shares the home of the save run, so the recent list and the project file are both
			// there. "No" answers the unsaved-changes question, and KEPT shows the current project
			// stayed as it was.
			Assert.Equal(0, Build.RunWindow("LoadProject", home, out output, "No", dir));
			Assert.Contains("RECENT: " + Path.Combine(dir, "p.msr"), output);
			Assert.Contains("MESSAGE: The project has unsaved changes. Do you want to continue ?", output);
			Assert.Contains("KEPT: changed", output);
			Assert.Contains("PAIR: cat dog 1 False " + dir, output);
			Assert.Contains("PAIR: bird dog 3 True " + dir, output);
			Assert.Contains("POSITION: Search and Replace Pair 2 / 2", output);
		}
			/// <summary>
			/// a.txt has "cat" once as a word, b.txt has "Cat" and "cat", and c.txt has "cat" only
			/// inside "concatenate". inner.txt is written to a separate folder and zipped into
			/// arc.zip, so it can be found here only inside the archive.
			/// </summary>
			static string SearchFolder()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "a.txt"), "the cat sat\nsat\n");
			File.WriteAllText(Path.Combine(dir, "b.txt"), "one Cat\ncat two\n");
			File.WriteAllText(Path.Combine(dir, "c.txt"), "concatenate\n");
			string zipped = Path.Combine(Build.TempDir(), "inner.txt");
			File.WriteAllText(zipped, "zipped cat\n");
			using (System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.Open(Path.Combine(dir, "arc.zip"), System.IO.Compression.ZipArchiveMode.Create))
				System.IO.Compression.ZipFileExtensions.CreateEntryFromFile(zip, zipped, "inner.txt");
			return dir;
		}

		[Fact]
		public void FindHonoursTheOptionsPatternsBoundsArchivesAndExclusions()
		{
			Assert.Equal(0, Build.RunWindow("FindOptions", Build.TempDir(), out string output, null, SearchFolder()));
			Assert.Contains("NEAR ROW SHOWS TERM BOX: False", output);
			// Results matches "NEAR:" exactly with its colon, so the "NEAR ROW SHOWS TERM BOX"
			// line is never mistaken for it.
			Assert.Equal(new[] { "a.txt(1)" }, Results(output, "NEAR"));
			// c.txt drops out because "concatenate" holds cat only inside a word, and b.txt counts
			// both of its lines.
			Assert.Equal(new[] { "a.txt(1)", "b.txt(2)" }, Results(output, "WHOLE WORD"));
			Assert.Contains("SORTED ASCENDING: cat Cat", output);
			Assert.Equal(new[] { "a.txt(1)", "c.txt(1)" }, Results(output, "NOT b*"));
			Assert.Equal(new[] { "b.txt(1)" }, Results(output, "LINE 2"));
			// inner.txt appears only through the zip, which shows archives were opened.
			Assert.Equal(new[] { "a.txt(1)", "b.txt(1)", "c.txt(1)", "inner.txt(1)" }, Results(output, "ARCHIVES"));
			Assert.Contains("EXCLUDED: 1", output);
			Assert.Equal(new[] { "b.txt(1)", "c.txt(1)" }, Results(output, "AFTER EXCLUDE"));
			// Every file here is a few bytes long and was just written, so both bounds must leave
			// nothing.
			Assert.Empty(Results(output, "AT LEAST 1 KB"));
			Assert.Empty(Results(output, "MODIFIED IN 2000"));
			Assert.Contains("TWIN: True", output);
			Assert.Empty(Results(output, "IN RESULTS"));
		}

		/// <summary>
		/// The results a scenario printed after label, in name order.
		/// </summary>
		static string[] Results(string output, string label)
		{
			// Carriage returns are dropped so Windows-style output splits the same way. The first
			// line whose label matches wins, and names are sorted ordinally, so "a.txt(1)" comes
			// before "b.txt(2)". A label with nothing after its colon yields an empty array, while
			// a missing label throws, so an unprinted label cannot pass as an empty result.
			foreach (string line in output.Replace("\r", "").Split('\n'))
			{
				if (!line.StartsWith(label + ":")) continue;
				string[] names = line.Substring(label.Length + 1).Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
				System.Array.Sort(names, System.StringComparer.Ordinal);
				return names;
			}
			throw new Xunit.Sdk.XunitException(label + " not printed");
		}

		[Fact]
		public void PathsAddedWithTheButtonsAreSearchedAndExcluded()
		{
			string dir = Folder();
			// d.txt sits two levels below the folder, so a search limited to depth 1 must not
			// reach it.
			Directory.CreateDirectory(Path.Combine(dir, "sub", "deep"));
			File.WriteAllText(Path.Combine(dir, "sub", "deep", "d.txt"), "cat\n");
			Assert.Equal(0, Build.RunWindow("PathButtons", Build.TempDir(), out string output, null, dir));
			Assert.Contains("PATHS: 1 1", output);
			Assert.Equal(new[] { "a.txt(2)" }, Results(output, "EXCLUDED SUB"));
			// b.txt is one level down in sub and is found, while sub/deep/d.txt is not.
			Assert.Equal(new[] { "a.txt(2)", "b.txt(2)" }, Results(output, "DEPTH 1"));
		}

		[Fact]
		public void CancelStopsTheSearchAndTheWindowSearchesAgain()
		{
			Assert.Equal(0, Build.RunWindow("FindCancel", Build.TempDir(), out string output, null, SearchFolder()));
			// The cancelled search must list nothing, and the following search must still work.
			Assert.Contains("CANCELLED RESULTS: 0", output);
			Assert.Equal(new[] { "a.txt(1)", "b.txt(1)", "c.txt(1)" }, Results(output, "AGAIN"));
		}

		[Fact]
		public void PairsImportedFromCsvAreReplacedInOneRun()
		{
			string dir = Folder();
			// Fields are separated by semicolons, with or without quotes. bad.csv's second line
			// has no separator, which raises an error and leaves no pairs.
			File.WriteAllText(Path.Combine(dir, "pairs.csv"), "\"cat\";\"dog\"\nhello;bye\n");
			File.WriteAllText(Path.Combine(dir, "bad.csv"), "cat;dog\nhello\n");
			Assert.Equal(0, Build.RunWindow("ImportPairsAndReplace", Build.TempDir(), out string output, "Yes", dir));
			Assert.Contains("MESSAGE: An error occured", output);
			Assert.Contains("PAIRS AFTER BAD FILE: 0", output);
			Assert.Contains("PAIR: cat > dog 1", output);
			Assert.Contains("PAIR: hello > bye 1", output);
			Assert.Contains("USE PAIRS: True False", output);
			// Both imported pairs apply to a.txt in one run: hello becomes bye and each cat
			// becomes dog.
			Assert.Contains("REPLACED: bye dog|the dog sat|", output);
		}

		[Fact]
		public void TheConfirmationWindowReplacesSkipsAndCancelsAsAsked()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "r11.txt"), "cat cat cat\n");
			File.WriteAllText(Path.Combine(dir, "r12.txt"), "cat cat\n");
			File.WriteAllText(Path.Combine(dir, "r13.txt"), "cat\n");
			File.WriteAllText(Path.Combine(dir, "r21.txt"), "cat\n");
			File.WriteAllText(Path.Combine(dir, "r22.txt"), "cat\n");
			// Both scenarios run on the same folder, so the second sees the files as the first
			// left them.
			Assert.Equal(0, Build.RunWindow("ConfirmCancel", Build.TempDir(), out string output, "Yes", dir));
			Assert.Contains("CANCELLED: cat| cat|", output);
			Assert.Contains("REPLACED ALL: dog| dog|", output);
			Assert.Equal(0, Build.RunWindow("ConfirmEachReplace", Build.TempDir(), out output, "Yes", dir));
			// Expects a three-cat line with the first and third cat replaced and the middle one
			// kept.
			Assert.Contains("ROUND1: dog cat dog| cat cat| cat|", output);
		}

		[Fact]
		public void ReplaceActionsOfTheWindow()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "x.txt"), "cat cat\n");
			File.WriteAllText(Path.Combine(dir, "y.txt"), "a <b> c\n");
			File.WriteAllText(Path.Combine(dir, "z.txt"), "w 10px\n");
			File.WriteAllText(Path.Combine(dir, "w.txt"), "cat cat\n");
			// list.txt has no final line break.
			File.WriteAllText(Path.Combine(dir, "list.txt"), "one\ntwo");
			Assert.Equal(0, Build.RunWindow("ReplaceActions", Build.TempDir(), out string output, "Yes", dir));
			Assert.Contains("INSERT AFTER SELECTED: cat cat!|", output);
			Assert.Contains("BETWEEN: a [b] c|", output);
			Assert.Contains("GROUP: w 42px|", output);
			Assert.Contains("LIST: one two|", output);
			// The driver prints the labels of a frmPleaseBuy window after "WINDOW:" and closes it.
			Assert.Contains("WINDOW: frmPleaseBuy: Some Replaces have not been made. The trial version is limited to 5 only Replaces.\n\nPlease buy the full version for unlimited Replaces !", output);
		}

		[Fact]
		public void PairsOfAProjectAreSteppedThroughShownRunAndRemoved()
		{
			Assert.Equal(0, Build.RunWindow("ProjectPairs", Build.TempDir(), out string output, "Yes", Folder()));
			Assert.Contains("SHOWN: cat dog Search and Replace Pair 1 / 2", output);
			// The pair counter shows 2 pairs before one is removed and 1 after.
			Assert.Contains("SHOWN: sat ran Search and Replace Pair 2 / 2", output);
			Assert.Contains("DETAILS:", output);
			Assert.Contains("AND sat", output);
			// Both pairs of the project are applied to a.txt: cat becomes dog and sat becomes ran.
			Assert.Contains("PROJECT RAN: hello dog|the dog ran|", output);
			Assert.Contains("SHOWN: cat dog Search and Replace Pair 1 / 1", output);
		}

		[Fact]
		public void TheRegularExpressionMenuNeedsATermBoxAndFillsIt()
		{
			Assert.Equal(0, Build.RunWindow("RegExpMenu", Build.TempDir(), out string output, null, Folder()));
			Assert.Contains("MESSAGE: Please select a Search Term Textbox first !", output);
			// Filling the term box from the menu also turns on the regular-expression option.
			Assert.Contains("TERM: [A-Za-z0-9._%+-]+@[A-Za-z0-9.-]+\\.[A-Za-z]{2,} REGEXP: True", output);
		}

		[Fact]
		public void ExternalEditOpensTheResultInTheApplicationOfTheOptions()
		{
			string dir = Folder();
			string home = Build.TempDir();
			string script = Path.Combine(dir, "edit.sh");
			// The script writes its first argument to edited.txt, so the test can see which path
			// the program passed for %1.
			File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > " + Path.Combine(dir, "edited.txt") + "\n");
			// The script needs the execute bit to be started as the edit application.
			System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
			Directory.CreateDirectory(Path.Combine(home, ".config", "Multiple Search and Replace"));
			// The settings file is written before the run so the program starts with this editor
			// and parameter list.
			File.WriteAllText(Path.Combine(home, ".config", "Multiple Search and Replace", "settings.xml"), "<Settings><EditApplication>" + script + "</EditApplication><EditApplicationParameters>%1</EditApplicationParameters></Settings>");
			Assert.Equal(0, Build.RunWindow("ExternalEdit", home, out string output, null, dir));
			Assert.Contains("EDITED: " + Path.Combine(dir, "a.txt"), output);
		}

		[Fact]
		public void InitAppRegistersTheContextMenuAndUninstallDeletesTheSettings()
		{
			string home = Build.TempDir();
			Assert.Equal(0, Build.RunMain(home, out string output, "-initapp"));
			// Mono keeps the registry as files under the home folder, and &quot; is the escaped
			// form of the quotes around the executable path and %1.
			string command = Path.Combine(home, ".mono", "registry", "CurrentUser", "software", "classes", "directory", "shell", "multiple search and replace", "command", "values.xml");
			Assert.Contains("MultipleSearchReplace.exe&quot; &quot;%1&quot;", File.ReadAllText(command));

			string settings = Path.Combine(home, ".config", "Multiple Search and Replace", "settings.xml");
			Directory.CreateDirectory(Path.GetDirectoryName(settings));
			File.WriteAllText(settings, "<Settings />");
			// Only the deleted settings file is checked, not the return code.
			Build.RunMain(home, out output, "/uninstall");
			Assert.False(File.Exists(settings));
		}
	

		[Fact]
		public void ReplaceRefusesNoSelectionAMissingListAndAMissingFile()
		{
			Assert.Equal(0, Build.RunWindow("ReplaceMistakes", Build.TempDir(), out string output, "Yes", Folder()));
			Assert.Contains("MESSAGE: Please select a file", output);
			Assert.Contains("MESSAGE: Please specify a valid Replace List Text File !", output);
			Assert.Contains("MESSAGE: Please specify a valid replace file", output);
			// After all three refusals a.txt still holds its original text.
			Assert.Contains("FILE: hello cat|the cat sat|", output);
		}
	}
}
