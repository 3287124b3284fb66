/*
 * Runs the MultipleSearchAndReplaceAction executable with a list file of paths and an /action
 * switch, then checks on disk what it did. Copy and move put a same-named source beside an
 * existing file as x.0.txt, and /o decides whether an existing destination file is replaced. Each
 * test works in its own folder from Build.TempDir. A run without its destination or list must
 * return Build.MinusOne and leave the files alone.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// Runs MultipleSearchAndReplaceAction.exe as the main program starts it, with a list file.
	/// </summary>
	public class ActionProgramTests
	{
		static string Exe => Path.Combine(Build.OutDir, "MultipleSearchAndReplaceAction.exe");

		/// <summary>
		/// The int that Build.RunProcess returns is what the tests compare with 0 or
		/// Build.MinusOne; its output argument is thrown away.
		/// </summary>
		static int Run(params string[] args) => Build.RunProcess(Exe, args, null, out _);

		/// <summary>
		/// Writes the given paths to list.txt in dir, one per line, and returns that path for the
		/// "/12888:" argument.
		/// </summary>
		static string ListOf(string dir, params string[] files)
		{
			string list = Path.Combine(dir, "list.txt");
			File.WriteAllLines(list, files);
			return list;
		}

		[Fact]
		public void CopyToFolderKeepsSameNamedSourcesApartAndNeverOverwritesWithoutO()
		{
			string dir = Build.TempDir();
			Directory.CreateDirectory(Path.Combine(dir, "a"));
			Directory.CreateDirectory(Path.Combine(dir, "b"));
			Directory.CreateDirectory(Path.Combine(dir, "dest"));
			File.WriteAllText(Path.Combine(dir, "a", "x.txt"), "one");
			File.WriteAllText(Path.Combine(dir, "b", "x.txt"), "two");
			string list = ListOf(dir, Path.Combine(dir, "a", "x.txt"), Path.Combine(dir, "b", "x.txt"));

			// Both sources are named x.txt. The first keeps the name in dest and the second
			// becomes x.0.txt, even though /o is True.
			Assert.Equal(0, Run("/12888:" + list, "/action:CopyToFolder", "/destination:" + Path.Combine(dir, "dest"), "/e:65001", "/ae:True", "/o:True"));
			Assert.Equal("one", File.ReadAllText(Path.Combine(dir, "dest", "x.txt")));
			Assert.Equal("two", File.ReadAllText(Path.Combine(dir, "dest", "x.0.txt")));

			// dest\x.txt is given new text, so the assert after the /o:False run shows that the
			// copy left it unchanged. The copy also keeps its source.
			File.WriteAllText(Path.Combine(dir, "dest", "x.txt"), "kept");
			Assert.Equal(0, Run("/12888:" + list, "/action:CopyToFolder", "/destination:" + Path.Combine(dir, "dest"), "/o:False"));
			Assert.Equal("kept", File.ReadAllText(Path.Combine(dir, "dest", "x.txt")));
			Assert.True(File.Exists(Path.Combine(dir, "a", "x.txt")));
		}

		[Fact]
		public void MoveToFolderMovesWithTheSameNaming()
		{
			string dir = Build.TempDir();
			Directory.CreateDirectory(Path.Combine(dir, "a"));
			Directory.CreateDirectory(Path.Combine(dir, "dest"));
			File.WriteAllText(Path.Combine(dir, "a", "x.txt"), "one");
			File.WriteAllText(Path.Combine(dir, "dest", "x.txt"), "old");
			string list = ListOf(dir, Path.Combine(dir, "a", "x.txt"));

			// dest already holds x.txt, so with /o:False the moved file arrives as x.0.txt and the
			// source is gone.
			Assert.Equal(0, Run("/12888:" + list, "/action:MoveToFolder", "/destination:" + Path.Combine(dir, "dest"), "/o:False"));
			Assert.False(File.Exists(Path.Combine(dir, "a", "x.txt")));
			Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "dest", "x.txt")));
			Assert.Equal("one", File.ReadAllText(Path.Combine(dir, "dest", "x.0.txt")));

			// With overwrite on, a same-named file from before is replaced.
			File.WriteAllText(Path.Combine(dir, "a", "x.txt"), "two");
			Assert.Equal(0, Run("/12888:" + list, "/action:MoveToFolder", "/destination:" + Path.Combine(dir, "dest"), "/o:True"));
			Assert.False(File.Exists(Path.Combine(dir, "a", "x.txt")));
			Assert.Equal("two", File.ReadAllText(Path.Combine(dir, "dest", "x.txt")));
		}

		[Fact]
		public void DeleteFilesDeletesTheListedFiles()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "x.txt"), "one");
			File.WriteAllText(Path.Combine(dir, "y.txt"), "two");
			string list = ListOf(dir, Path.Combine(dir, "x.txt"));

			// Only x.txt is in the list, so y.txt in the same folder must remain.
			Assert.Equal(0, Run("/12888:" + list, "/action:DeleteFiles"));
			Assert.False(File.Exists(Path.Combine(dir, "x.txt")));
			Assert.True(File.Exists(Path.Combine(dir, "y.txt")));
		}

		[Fact]
		public void MissingDestinationOrListReturnsMinusOneAndTouchesNothing()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "x.txt"), "one");
			string list = ListOf(dir, Path.Combine(dir, "x.txt"));

			// The first run lacks /destination and the second lacks the list. Each must fail
			// before deleting or moving x.txt.
			Assert.Equal(Build.MinusOne, Run("/12888:" + list, "/action:MoveToFolder"));
			Assert.Equal(Build.MinusOne, Run("/action:DeleteFiles"));
			Assert.True(File.Exists(Path.Combine(dir, "x.txt")));
		}
	}
}
