using System.IO;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// The main window's jobs, each run through tests/WindowDriver in a process of its own.
	/// </summary>
	public class WindowTests
	{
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
			Assert.Contains("RESULT: b.txt 2,0", output);
			Assert.DoesNotContain("RESULT: a.txt", output);
			Assert.DoesNotContain("RESULT: c.txt", output);
			Assert.Contains("TAB: Results", output);
			Assert.Contains("MATCHES: 2", output);
			Assert.Contains("CONTEXT: a cat|and a cat", output);
			Assert.Contains("EDITOR: a cat|and a cat|", output);
		}

		[Fact]
		public void FindRefusesNoPathAnEmptyTermAndAnInvalidPattern()
		{
			Assert.Equal(0, Build.RunWindow("FindMistakes", Build.TempDir(), out string output, null, Folder()));
			Assert.Contains("MESSAGE: Please specify one or more paths that will be included in your search", output);
			Assert.Contains("MESSAGE: Please enter text to find", output);
			Assert.Contains("MESSAGE: Invalid regular expression in find criteria", output);
			Assert.DoesNotContain("RESULT:", output);
		}

		[Fact]
		public void ReplaceInTheSelectedFileKeepsABackupThatUndoPutsBack()
		{
			string dir = Folder();
			Assert.Equal(0, Build.RunWindow("ReplaceAndUndo", Build.TempDir(), out string output, "Yes", dir));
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
			Assert.Equal(0, Build.RunWindow("LoadProject", home, out output, null, dir));
			Assert.Contains("PAIR: cat dog 1 False " + dir, output);
			Assert.Contains("PAIR: bird dog 3 True " + dir, output);
			Assert.Contains("POSITION: Search and Replace Pair 2 / 2", output);
		}
	}
}
