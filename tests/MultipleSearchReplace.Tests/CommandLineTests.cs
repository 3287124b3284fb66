/*
 * Tests of the program's command line. Each test writes files into fresh temporary folders, runs
 * the program in its own process through Build.RunMain, and then checks the exit code, the printed
 * report and the files on disk. Found turns a search report into one sorted string of "relative
 * name : count" entries, so a whole result can be compared at once. Other tests check fixed output
 * texts: the "Matches Replaced : n in m Files" summary, "Operation completed successfully !", and
 * the usage line that follows an error message. The replace runs stay within five replaces,
 * because a sixth match is left unchanged.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// The command line: search, replace, actions on the found files, projects and mistakes, each
	/// run through the program's start on files made here.
	/// </summary>
	public class CommandLineTests
	{
		/// <summary>
		/// Creates any missing parent folders, so a name such as "sub/c.txt" works. Returns the
		/// full path, which callers use to set timestamps or read the file back.
		/// </summary>
		static string Write(string dir, string name, string text)
		{
			string path = Path.Combine(dir, name);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// Runs a search on dir and returns the found files (names relative to dir) with their
		/// match counts, as printed.
		/// </summary>
		static string Found(string dir, params string[] args)
		{
			// The include path goes after the caller's switches. A new settings home for each run
			// keeps saved settings out of the result. The exit code is 0 even when nothing is
			// found.
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out string output, args.Concat(new[] { "/include_paths:" + dir }).ToArray()));
			// Checking this header means an empty result cannot come from a run that printed only
			// an error.
			Assert.Contains("Number of Files to search :", output);
			// Only report lines that start with dir are results. The dir.Length + 1 cut also drops
			// the separator, so "<dir>/sub/c.txt : 1" becomes "sub/c.txt : 1". The ordinal sort
			// removes any dependence on search order. When no file is found, the result is "".
			return string.Join(",", output.Split('\n').Where(l => l.StartsWith(dir)).Select(l => l.Substring(dir.Length + 1).Trim()).OrderBy(l => l, StringComparer.Ordinal));
		}

		[Fact]
		public void SearchOperatorsAndTextOptions()
		{
			string dir = Build.TempDir();
			Write(dir, "a.txt", "The cat sat near the dog.\nCats and DOGS\n");
			Write(dir, "b.txt", "only a cat here\n");
			Write(dir, "c.txt", "dog alone\n");
			Write(dir, "d.txt", "cat\ndog;x\n");

			// The search is case-sensitive by default, so "Cats" in a.txt does not count, and
			// c.txt has no "cat".
			Assert.Equal("a.txt : 1,b.txt : 1,d.txt : 1", Found(dir, "/search:cat"));
			// Only files holding both terms are found, and the count adds up both terms. For
			// example, a.txt has "cat" plus the lowercase "dog", which makes 2, while "DOGS" does
			// not match.
			Assert.Equal("a.txt : 2,d.txt : 2", Found(dir, "/search:cat", "/search:dog", "/operator:MUST_CONTAIN"));
			// Files that hold the first term but not the second: only b.txt has "cat" without
			// "dog".
			Assert.Equal("b.txt : 1", Found(dir, "/search:cat", "/search:dog", "/operator:MUST_NOT_CONTAIN"));
			// In a.txt three words (sat, near, the) lie between cat and dog. In d.txt only a line
			// break lies between them, so both files are within 3 words.
			Assert.Equal("a.txt : 1,d.txt : 1", Found(dir, "/search:cat", "/operator:NEAR", "/near:dog", "/near_type:WORDS", "/near_value:3"));
			// In a.txt, 14 characters separate the end of "cat" from "dog", which is more than 5.
			// In d.txt only the line break separates them.
			Assert.Equal("d.txt : 1", Found(dir, "/search:cat", "/operator:NEAR", "/near:dog", "/near_type:CHARS", "/near_value:5"));
			Assert.Equal("a.txt : 1,d.txt : 1", Found(dir, "/search:cat", "/operator:NEAR", "/near:dog", "/near_type:LINES", "/near_value:1"));
			// With ignore_case, a.txt also counts "Cats", which gives 2.
			Assert.Equal("a.txt : 2,b.txt : 1,d.txt : 1", Found(dir, "/search:cat", "/ignore_case"));
			// A whole-word search drops "Cats" again, because "cat" is only part of that word.
			Assert.Equal("a.txt : 1,b.txt : 1,d.txt : 1", Found(dir, "/search:cat", "/ignore_case", "/whole_word"));
			// Here "." matches any character, so only "cat s" in "cat sat" fits. The "cat h" in
			// b.txt does not.
			Assert.Equal("a.txt : 1", Found(dir, "/search:c.t s", "/regexp"));
			// ? and * are the wildcards; other characters, the dot too, match as they are.
			Assert.Equal("a.txt : 1", Found(dir, "/search:c?t s*r", "/wildcards"));
			// No "cat" is followed by a literal dot in any file, so the result is empty.
			Assert.Equal("", Found(dir, "/search:c?t.", "/wildcards"));
			// With /single_line the dot may match the line break in "cat\ndog".
			Assert.Equal("d.txt : 1", Found(dir, "/search:cat.dog", "/regexp", "/single_line"));
			// Without /single_line the dot does not cross the line break, so d.txt is not found.
			Assert.Equal("", Found(dir, "/search:cat.dog", "/regexp"));
			Assert.Equal("d.txt : 1", Found(dir, "/search:dog.x", "/regexp"));
			// The same pattern that matched "dog;x" above finds nothing once ";" is the delimiter,
			// so a match does not span the delimiter.
			Assert.Equal("", Found(dir, "/search:dog.x", "/regexp", "/delimiter:;"));
		}

		[Fact]
		public void SearchFileScopeAndDates()
		{
			string dir = Build.TempDir();
			Write(dir, "a.txt", "cat\n");
			Write(dir, "b.log", "cat\n");
			Write(dir, "sub/c.txt", "cat\n");
			Write(dir, "Skip/d.txt", "cat\n");
			// old.txt gets a fixed past write time. That puts it outside the two-day window below
			// and inside the date_from/date_to range.
			File.SetLastWriteTime(Write(dir, "old.txt", "cat\n"), new DateTime(2020, 1, 1, 12, 0, 0));
			// The archive holds a single text entry, which only /archives reaches. The archive's
			// bytes also hold the entry name "inner.txt".
			using (ZipArchive zip = ZipFile.Open(Path.Combine(dir, "arc.zip"), ZipArchiveMode.Create))
				using (StreamWriter w = new StreamWriter(zip.CreateEntry("inner.txt").Open()))
					w.Write("cat in zip");

			// Each filter removes one file: the mask removes b.log, the exclude path removes
			// Skip/d.txt, the two-day bound removes old.txt, and arc.zip is skipped without
			// /archives.
			Assert.Equal("a.txt : 1,sub/c.txt : 1", Found(dir, "/search:cat", "/subdirectories", "/file_mask:*.txt", "/exclude_paths:" + Path.Combine(dir, "Skip"), "/date_type:MODIFIED", "/date_not_older_than_type:DAYS", "/date_not_older_than_value:2"));
			// Only old.txt was modified inside the range. All the other files were written during
			// this test.
			Assert.Equal("old.txt : 1", Found(dir, "/search:cat", "/date_type:MODIFIED", "/date_from:2019-12-01", "/date_to:2020-02-01"));
			// NOT_MODIFIED inverts the date range, so old.txt is the one file left out.
			Assert.DoesNotContain("old.txt", Found(dir, "/search:cat", "/date_type:NOT_MODIFIED", "/date_from:2019-12-01", "/date_to:2020-02-01"));
			// An archive entry is reported as the archive path, then "/", then the entry name.
			Assert.Contains("arc.zip/inner.txt : 1", Found(dir, "/search:cat", "/archives"));
			Assert.DoesNotContain("arc.zip", Found(dir, "/search:cat"));
			// With /binary the zip file itself is searched as bytes, and the stored entry name
			// holds "inner".
			Assert.Contains("arc.zip : ", Found(dir, "/search:inner", "/binary"));
			// A workbook with matches in two cells is one result, replaced once.
			string book = Build.TempDir();
			// The workbook is written as tab-separated rows, with "cat" in two different rows.
			Write(book, "w.xlsx", "cat\tx\ncat\n");
			Assert.Equal("w.xlsx : 2", Found(book, "/search:cat", "/word"));
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out string output, "/search:cat", "/replace:dog", "/word", "/include_paths:" + book));
			Assert.Contains("Matches Replaced : 2 in 1 Files", output);
			Assert.Equal("dog\tx\ndog\n", File.ReadAllText(Path.Combine(book, "w.xlsx")));
		}

		[Fact]
		public void SearchBoundsOnMatches()
		{
			string dir = Build.TempDir();
			Write(dir, "a.txt", "cat cat cat\ncat\n");
			Write(dir, "b.txt", "cat\n");

			// Only a.txt reaches 3 matches. The bound selects files, but the printed count stays
			// at all 4.
			Assert.Equal("a.txt : 4", Found(dir, "/search:cat", "/match_count1_value:3", "/match_count1_type:ATLEAST"));
			// Both bounds must hold at once. The file with exactly 1 match, which is also at most
			// 2, is b.txt.
			Assert.Equal("b.txt : 1", Found(dir, "/search:cat", "/match_count1_value:1", "/match_count1_type:EQUAL", "/match_count2_value:2", "/match_count2_type:ATMOST"));
			// a.txt is dropped because its 4 matches break "at most 2". Together the two bounds
			// form a range from 1 to 2.
			Assert.Equal("b.txt : 1", Found(dir, "/search:cat", "/match_count1_value:1", "/match_count1_type:ATLEAST", "/match_count2_value:2", "/match_count2_type:ATMOST"));
			Assert.Equal("a.txt : 1", Found(dir, "/search:cat", "/line_number1_value:2", "/line_number1_type:EQUAL"));
			// Only each file's first match is kept, which gives 1 per file.
			Assert.Equal("a.txt : 1,b.txt : 1", Found(dir, "/search:cat", "/match_index1_value:1", "/match_index1_type:ATMOST"));
			// The first two matches of all files, in the order the files are searched.
			Assert.Equal(2, Found(dir, "/search:cat", "/match_index_all1_value:2", "/match_index_all1_type:ATMOST").Split(',').Sum(f => int.Parse(f.Substring(f.IndexOf(':') + 1))));
			// In "cat cat cat" the matches start at characters 1, 5 and 9, so only the second one
			// is kept.
			Assert.Equal("a.txt : 1", Found(dir, "/search:cat", "/char_pos_in_line1_value:5", "/char_pos_in_line1_type:EQUAL"));
			// The line-1 matches start at 1, 5 and 9, and the newline is character 12. The line-2
			// "cat" starts at 13, so only that match is at least 10.
			Assert.Equal("a.txt : 1", Found(dir, "/search:cat", "/char_pos_in_file1_value:10", "/char_pos_in_file1_type:ATLEAST"));
			// Positions and indexes count from 1: the first character, the second match.
			Assert.Equal("a.txt : 1,b.txt : 1", Found(dir, "/search:cat", "/char_pos_in_file1_value:1", "/char_pos_in_file1_type:EQUAL"));
			// Only a.txt has a second match.
			Assert.Equal("a.txt : 1", Found(dir, "/search:cat", "/match_index1_value:2", "/match_index1_type:EQUAL"));
			// Subfolders only with /subdirectories.
			Write(dir, "sub/c.txt", "cat\n");
			Assert.Equal("a.txt : 4,b.txt : 1", Found(dir, "/search:cat"));
			Assert.Equal("a.txt : 4,b.txt : 1,sub/c.txt : 1", Found(dir, "/search:cat", "/subdirectories"));
		}

		[Fact]
		public void ReplaceActionsAndTheLimitOfFiveReplaces()
		{
			// One home is shared by all runs of this test.
			string home = Build.TempDir();
			string dir = Build.TempDir();
			// The two arrays line up by index. Because the search is not a regular expression,
			// "[cat]" matches its brackets literally. DELETE leaves the two spaces around the
			// match. CLEAR turns the 5 matched characters into spaces, which gives 7 spaces
			// between "a" and "b".
			string[] actions = { "REPLACE", "INSERT_BEFORE", "INSERT_AFTER", "DELETE", "DELETE_LINE", "CLEAR" };
			string[] expected = { "a X b\nend\n", "a X[cat] b\nend\n", "a [cat]X b\nend\n", "a  b\nend\n", "end\n", "a       b\nend\n" };
			// A replace text of the form "Replace with file : path" takes its replacement, "X",
			// from that file's content.
			string replaceFile = Write(Build.TempDir(), "r.txt", "X");
			for (int i = 0; i < actions.Length; i++)
			{
				// Each action gets its own folder, so each run touches exactly one file.
				string file = Write(dir, actions[i] + "/t.txt", "a [cat] b\nend\n");
				DateTime stamp = new DateTime(2021, 3, 4, 5, 6, 7);
				File.SetLastWriteTime(file, stamp);
				// Each run is a new process: the limit of 5 counts per run.
				Assert.Equal(0, Build.RunMain(home, out string output, "/search:[cat]", "/include_paths:" + Path.GetDirectoryName(file), "/replace_action:" + actions[i], "/replace:Replace with file : " + replaceFile, "/retain_timestamp"));
				Assert.Contains("Matches Replaced : 1 in 1 Files", output);
				Assert.Equal(expected[i], File.ReadAllText(file));
				Assert.Equal(stamp, File.GetLastWriteTime(file));
			}
			// Delete-line on a later line keeps the lines before and after it apart.
			string later = Write(dir, "DELETE_LINE2/t.txt", "a\nb [cat]\nend\n");
			Assert.Equal(0, Build.RunMain(home, out string o0, "/search:[cat]", "/include_paths:" + Path.GetDirectoryName(later), "/replace_action:DELETE_LINE", "/replace:X"));
			Assert.Equal("a\nend\n", File.ReadAllText(later));

			// A plain search changes nothing; more than 5 matches: 5 are replaced, then it stops.
			string many = Write(dir, "many/m.txt", "x x x x\nx x x\n");
			Assert.Equal(0, Build.RunMain(home, out string o1, "/search:x", "/include_paths:" + Path.GetDirectoryName(many)));
			Assert.DoesNotContain("Matches Replaced", o1);
			Assert.Equal("x x x x\nx x x\n", File.ReadAllText(many));
			Assert.Equal(0, Build.RunMain(home, out string o2, "/search:x", "/include_paths:" + Path.GetDirectoryName(many), "/replace:Y"));
			Assert.Contains("Matches Replaced : 5 in 1 Files", o2);
			Assert.Equal("Y Y Y Y\nY x x\n", File.ReadAllText(many));
		}

		[Fact]
		public void ActionsOnTheFoundFiles()
		{
			string home = Build.TempDir();
			string dir = Build.TempDir();
			string outDir = Build.TempDir();
			Write(dir, "a.txt", "cat\n");
			Write(dir, "sub/b.txt", "cat\n");
			Write(dir, "c.txt", "dog\n");
			// copy/a.txt already exists, so /overwrite_for_actions:false must leave it alone.
			Write(outDir, "copy/a.txt", "old\n");

			// Every action works on the same found files, a.txt and sub/b.txt. c.txt holds no
			// "cat".
			Assert.Equal(0, Build.RunMain(home, out string output, "/search:cat", "/subdirectories", "/include_paths:" + dir,
				"/save_list_to_file:" + Path.Combine(outDir, "list.txt"),
				"/compress_to_file:" + Path.Combine(outDir, "found.zip"),
				"/export_list_to_pdf:" + Path.Combine(outDir, "list.pdf"),
				"/copy_to_clipboard",
				"/overwrite_for_actions:false",
				"/copy_to_folder:" + Path.Combine(outDir, "copy")));
			Assert.DoesNotContain("Error", output);
			// The list holds full paths, one per line. Each line is trimmed of a byte-order mark
			// that may lead the file.
			Assert.Equal(new[] { Path.Combine(dir, "a.txt"), Path.Combine(dir, "sub", "b.txt") }, File.ReadAllLines(Path.Combine(outDir, "list.txt")).Select(l => l.Trim('\uFEFF')).OrderBy(l => l, StringComparer.Ordinal));
			using (ZipArchive zip = ZipFile.OpenRead(Path.Combine(outDir, "found.zip")))
				Assert.Equal("a.txt,b.txt", string.Join(",", zip.Entries.Select(e => e.Name).OrderBy(n => n, StringComparer.Ordinal)));
			string pdf = File.ReadAllText(Path.Combine(outDir, "list.pdf"));
			Assert.StartsWith("%PDF-", pdf);
			Assert.Contains("DejaVu", pdf);
			// Line endings are normalized before checking that the PDF ends with its end-of-file
			// marker.
			Assert.EndsWith("%%EOF\n", pdf.Replace("\r\n", "\n"));
			// Not overwritten, the other one copied.
			Assert.Equal("old\n", File.ReadAllText(Path.Combine(outDir, "copy", "a.txt")));
			Assert.Equal("cat\n", File.ReadAllText(Path.Combine(outDir, "copy", "b.txt")));

			// This run has no /subdirectories, so only the top-level a.txt is moved.
			Assert.Equal(0, Build.RunMain(home, out output, "/search:cat", "/include_paths:" + dir, "/move_to_folder:" + Path.Combine(outDir, "moved")));
			Assert.Contains("Operation completed successfully !", output);
			Assert.True(File.Exists(Path.Combine(outDir, "moved", "a.txt")));
			Assert.False(File.Exists(Path.Combine(dir, "a.txt")));

			// Only c.txt holds "dog", so it is the one file deleted.
			Assert.Equal(0, Build.RunMain(home, out output, "/search:dog", "/include_paths:" + dir, "/delete_files"));
			Assert.Contains("Operation completed successfully !", output);
			Assert.False(File.Exists(Path.Combine(dir, "c.txt")));
		}

		[Fact]
		public void PrintFileListPrintsOnTheDefaultPrinter()
		{
			// .ci/run makes cups-pdf the default printer; it writes each job as a PDF into ~/PDF.
			string pdfDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
			string dir = Build.TempDir();
			string a = Write(dir, "a.txt", "cat\n"), b = Write(dir, "sub/b.txt", "cat\n"), c = Write(dir, "c.txt", "dog\n");
			// The start time is taken two seconds before the run. The LastWriteTimeUtc filter then
			// skips PDFs from earlier jobs while still keeping this job's PDF.
			DateTime start = DateTime.UtcNow.AddSeconds(-2);

			Assert.Equal(0, Build.RunMain(Build.TempDir(), out string output, "/search:cat", "/subdirectories", "/include_paths:" + dir, "/print_file_list"));
			Assert.DoesNotContain("Error", output);
			// The job goes through the CUPS filters: wait a bounded time for the PDF listing these files.
			string text = "";
			// The loop makes at most 60 tries, 500 ms apart, which is about 30 seconds. It stops
			// as soon as one PDF's text holds both found paths.
			for (int i = 0; i < 60 && !(text.Contains(a) && text.Contains(b)); i++, System.Threading.Thread.Sleep(500))
				if (Directory.Exists(pdfDir))
					foreach (string pdf in new DirectoryInfo(pdfDir).GetFiles("*.pdf").Where(f => f.LastWriteTimeUtc >= start).Select(f => f.FullName))
						using (System.Diagnostics.Process p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true }))
						{
							// The printed font joins "ff" (a GUID of the path may hold it) into a ligature
							// glyph that pdftotext gives as \u0001.
							string t = p.StandardOutput.ReadToEnd().Replace("\u0001", "ff");
							p.WaitForExit();
							// Only a PDF that lists a.txt is kept, so older or unrelated jobs
							// cannot satisfy the check.
							if (t.Contains(a))
								text = t;
						}
			Assert.Contains(a, text);
			Assert.Contains(b, text);
			// c.txt was not found, so it must not appear in the printed list.
			Assert.DoesNotContain(c, text);
		}

		/// <summary>
		/// Builds one SearchItem element of a project file, with subdirectories on and dir as the
		/// single include path. The term and the replace text are put into the XML as given. The
		/// action is written as a number.
		/// </summary>
		static string ProjectItem(string dir, string term, string replace, int action)
		{
			return "<SearchItem><SearchTerms><SearchTerm Operation=\"0\" NearType=\"0\" NearVal=\"0\" NearValue=\"\">" + term + "</SearchTerm></SearchTerms>" +
				"<ReplaceText>" + replace + "</ReplaceText><ReplaceAction>" + action + "</ReplaceAction><UseRegExp>False</UseRegExp><UseWildcards>False</UseWildcards>" +
				"<IgnoreCase>False</IgnoreCase><WholeWordOnly>False</WholeWordOnly><SearchInResults>False</SearchInResults><IncludeSubdirectories>True</IncludeSubdirectories>" +
				"<IncludePaths><IncludePath>" + dir + "</IncludePath></IncludePaths><ExcludePaths /><FilePatterns />" +
				"<FileOptions><RetainFileTimestamp>False</RetainFileTimestamp><FileMinSize MinSize=\"100\" SizeType=\"0\">0</FileMinSize><FileMaxSize MaxSize=\"100\" SizeType=\"0\">0</FileMaxSize>" +
				"<FileDateType>0</FileDateType><FileDateBetween DateFrom=\"2020-01-01\" DateTo=\"2020-01-01\">0</FileDateBetween><FileDateOlderThan Value=\"1\" OlderType=\"0\">0</FileDateOlderThan>" +
				"<FileAttributes><Archive>-1</Archive><Compressed>-1</Compressed><Encrypted>-1</Encrypted><Hidden>-1</Hidden><ReadOnly>-1</ReadOnly><System>-1</System></FileAttributes></FileOptions></SearchItem>";
		}

		[Fact]
		public void ProjectRunsEachSearchItemWithTheSwitchesOverIt()
		{
			string home = Build.TempDir();
			string dir = Build.TempDir();
			string one = Write(dir, "one.txt", "alpha beta\n");
			string two = Write(dir, "two.log", "gamma alpha\n");
			// The first item replaces "alpha" with "ALPHA", using action 1. The second item
			// searches "beta" with an empty replacement, using action 0.
			string project = Write(Build.TempDir(), "p.msrproj", "<SearchProject Version=\"1.6\">" + ProjectItem(dir, "alpha", "ALPHA", 1) + ProjectItem(dir, "beta", "", 0) + "</SearchProject>");
			string list = Path.Combine(Build.TempDir(), "list.txt");

			// The command-line /file_mask applies over both items, which is why two.log keeps its
			// "alpha".
			Assert.Equal(0, Build.RunMain(home, out string output, "/project:" + project, "/file_mask:*.txt", "/save_list_to_file:" + list));
			Assert.Contains("Matches Replaced : 1 in 1 Files", output);
			// The rewritten file may start with a byte-order mark, so it is trimmed before
			// comparing.
			Assert.Equal("ALPHA beta\n", File.ReadAllText(one).Trim('\uFEFF'));
			Assert.Equal("gamma alpha\n", File.ReadAllText(two));
			// The list is written by each item in turn: the last one found one.txt through "beta".
			Assert.Equal(new[] { one }, File.ReadAllLines(list).Select(l => l.Trim('\uFEFF')));
		}

		[Fact]
		public void MistakesPrintTheirMessageAndTheUsageAndChangeNothing()
		{
			string dir = Build.TempDir();
			string file = Write(dir, "a.txt", "cat\n");
			string list = Path.Combine(Build.TempDir(), "list.txt");
			// Each run is its switches, followed by the message it must print as the last element.
			string[][] runs =
			{
				new[] { "/search:cat", "/replace:dog", "Please specify one or more paths" },
				new[] { "/search:cat", "/replace:dog", "/include_paths:" + Path.Combine(dir, "missing"), "The specified path does not exist" },
				new[] { "/search:", "/replace:dog", "/include_paths:" + dir, "Please enter text to find" },
				new[] { "/search:cat", "/replace:dog", "/include_paths:" + dir, "/match_count1_value:x", "Invalid number" },
				new[] { "/search:ca(t", "/regexp", "/replace:dog", "/include_paths:" + dir, "Invalid regular expression in find criteria" },
			};
			foreach (string[] run in runs)
			{
				// The expected message is dropped and /save_list_to_file is added. A list file
				// appearing afterwards would show that the run went on despite the mistake.
				string[] args = run.Take(run.Length - 1).Concat(new[] { "/save_list_to_file:" + list }).ToArray();
				// The exit code of a failed run is not checked, only its output and the files.
				Build.RunMain(Build.TempDir(), out string output, args);
				Assert.Contains(run[run.Length - 1], output);
				Assert.Contains("/search:search_string  specifies what to search for", output);
				Assert.Equal("cat\n", File.ReadAllText(file));
				Assert.False(File.Exists(list));
				// No file was added to or removed from dir.
				Assert.Equal(new[] { "a.txt" }, Directory.GetFiles(dir).Select(Path.GetFileName));
			}
		}
	}
}
