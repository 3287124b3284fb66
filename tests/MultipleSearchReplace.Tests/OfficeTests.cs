using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// Word, Excel and PowerPoint documents through the Office stand-in (issue 10): a Word
	/// document is its text with form feeds between pages, a workbook tab-separated rows with
	/// form feeds between worksheets, a presentation form-feed-separated slides whose shapes are
	/// blank-line-separated paragraphs. Each run stays within the 5 replaces of the unregistered
	/// copy.
	/// </summary>
	public class OfficeTests
	{
		/// <summary>
		/// "apple" once on page, worksheet and slide 1 and once on 2 of each kind.
		/// </summary>
		private static string MakeDocuments()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "a.docx"), "first page apple\fsecond page apple\n");
			File.WriteAllText(Path.Combine(dir, "b.xlsx"), "x\ty\napple\tz\fsheet2\tapple\n");
			File.WriteAllText(Path.Combine(dir, "c.pptx"), "title\n\nbody apple\fslide2 apple\n");
			return dir;
		}

		/// <summary>
		/// The matches the command line lists for a found file, or -1 when it is not listed.
		/// </summary>
		private static int Found(string output, string dir, string name)
		{
			Match m = Regex.Match(output, Regex.Escape(Path.Combine(dir, name)) + " : (\\d+)");
			return m.Success ? int.Parse(m.Groups[1].Value) : -1;
		}

		[Fact]
		public void WordSearchFindsEachKindWithinThePageBounds()
		{
			string dir = MakeDocuments();
			string output;
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple", "/include_paths:" + dir, "/word"));
			foreach (string name in new[] { "a.docx", "b.xlsx", "c.pptx" })
				Assert.Equal(2, Found(output, dir, name));

			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple", "/include_paths:" + dir, "/word", "/page_number1_value:2", "/page_number1_type:EQUAL"));
			foreach (string name in new[] { "a.docx", "b.xlsx", "c.pptx" })
				Assert.Equal(1, Found(output, dir, name));

			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple", "/include_paths:" + dir, "/word", "/page_number1_value:3", "/page_number1_type:ATLEAST"));
			foreach (string name in new[] { "a.docx", "b.xlsx", "c.pptx" })
				Assert.Equal(-1, Found(output, dir, name));
		}

		[Fact]
		public void WordReplaceChangesOnlyTheMatchesWithinThePageBound()
		{
			string dir = MakeDocuments();
			string output;
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple", "/replace:pear", "/include_paths:" + dir, "/word", "/page_number1_value:2", "/page_number1_type:EQUAL"));
			Assert.Contains("Matches Replaced : 3 in 3 Files", output);
			Assert.Equal("first page apple\fsecond page pear\n", File.ReadAllText(Path.Combine(dir, "a.docx")));
			Assert.Equal("x\ty\napple\tz\fsheet2\tpear\n", File.ReadAllText(Path.Combine(dir, "b.xlsx")));
			Assert.Equal("title\n\nbody apple\fslide2 pear\n", File.ReadAllText(Path.Combine(dir, "c.pptx")));
			// The kept backup holds the document as it was.
			Assert.Equal("first page apple\fsecond page apple\n", File.ReadAllText(Path.Combine(dir, "a.docx.bak")));

			// Delete-line takes only the matched line and one line break: a later line of the Word
			// text; the middle, first and last line of a shape (the last holds two matches).
			string lines = Build.TempDir();
			File.WriteAllText(Path.Combine(lines, "a.docx"), "one\ntwo apple\nthree\n");
			File.WriteAllText(Path.Combine(lines, "c.pptx"), "title\n\nbody\nmore apple\nend\fapple first\nsecond\nlast apple apple\n");
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple", "/replace:X", "/replace_action:DELETE_LINE", "/include_paths:" + lines, "/word"));
			Assert.Contains("Matches Replaced : 4 in 2 Files", output);
			Assert.DoesNotContain("Some Replaces may not have taken place", output);
			Assert.Equal("one\nthree\n", File.ReadAllText(Path.Combine(lines, "a.docx")));
			Assert.Equal("title\n\nbody\nend\fsecond\n\n", File.ReadAllText(Path.Combine(lines, "c.pptx")));
		}

		[Fact]
		public void WithoutWordTheDocumentsAreSearchedAsText()
		{
			string dir = MakeDocuments();
			string output;
			// The page bound holds only for documents read as such.
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple", "/include_paths:" + dir, "/page_number1_value:2", "/page_number1_type:EQUAL"));
			foreach (string name in new[] { "a.docx", "b.xlsx", "c.pptx" })
				Assert.Equal(2, Found(output, dir, name));

			// A tab between two cells is text of the file, not of a cell.
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple\\tz", "/regexp", "/include_paths:" + dir));
			Assert.Equal(1, Found(output, dir, "b.xlsx"));
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:apple\\tz", "/regexp", "/include_paths:" + dir, "/word"));
			Assert.Equal(-1, Found(output, dir, "b.xlsx"));
		}

		/// <summary>
		/// One match in each document and in a text file: 4 replaces.
		/// </summary>
		private static string MakeWindowDocuments()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "a.docx"), "first page\fsecond page apple\n");
			File.WriteAllText(Path.Combine(dir, "b.xlsx"), "x\ty\napple\tz\n");
			File.WriteAllText(Path.Combine(dir, "c.pptx"), "title\n\nbody apple\n");
			File.WriteAllText(Path.Combine(dir, "d.txt"), "apple\n");
			return dir;
		}

		[Fact]
		public void WindowWithWordShowsPagesCellsAndShapesAndReplaces()
		{
			string dir = MakeWindowDocuments();
			string output;
			Assert.Equal(0, Build.RunWindow("OfficeReplace", Build.TempDir(), out output, "Yes", dir));
			Assert.Contains("MATCH: a.docx apple Word page 2", output);
			Assert.Contains("MATCH: b.xlsx apple Excel sheet 1 cell R2C1", output);
			Assert.Contains("MATCH: c.pptx apple PowerPoint slide 1 shape 2", output);
			Assert.Contains("MATCH: d.txt apple text line 1", output);
			Assert.Contains("MESSAGE: Operation completed successfully", output);
			Assert.Contains("REPLACED", output);
			Assert.Equal("first page\fsecond page pear\n", File.ReadAllText(Path.Combine(dir, "a.docx")));
			Assert.Equal("x\ty\npear\tz\n", File.ReadAllText(Path.Combine(dir, "b.xlsx")));
			Assert.Equal("title\n\nbody pear\n", File.ReadAllText(Path.Combine(dir, "c.pptx")));
		}

		[Fact]
		public void WindowWithoutWordSearchesTheDocumentsAsText()
		{
			string dir = MakeWindowDocuments();
			string output;
			Assert.Equal(0, Build.RunWindow("OfficePlain", Build.TempDir(), out output, null, dir));
			Assert.Contains("MATCH: a.docx apple text line 1", output);
			Assert.Contains("MATCH: b.xlsx apple text line 2", output);
			Assert.Contains("MATCH: c.pptx apple text line 3", output);
			Assert.DoesNotContain("Word page", output);
		}
	}
}
