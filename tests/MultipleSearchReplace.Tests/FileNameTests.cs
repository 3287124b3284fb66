/*
 * Tests searching and renaming the names of files and folders, both from the command line
 * (RunMain) and from the main window (RunWindow, with message boxes answered as given). Each test
 * builds its own tree of names holding "old" and checks either the found names or the whole tree
 * afterwards. The window scenarios print lines prefixed "RESULT: ", "CONFIRM: ", "MESSAGE: " and
 * "ERRORS: ", which Lines collects in printed order. The command-line tree has six matching names,
 * one more than the five replaces a run makes, while the window tree stays below that limit.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// Search and rename of file and folder names (#8), from the command line and from the window,
	/// on trees made here.
	/// </summary>
	public class FileNameTests
	{
		/// <summary>
		/// old_a.txt, old_z.txt, keep.txt, old_dir/old_b.txt, old_dir/sub_old/c_old.txt: six names
		/// hold "old", their contents (the names in capitals) do not.
		/// </summary>
		static string MakeTree()
		{
			string dir = Build.TempDir();
			foreach (string name in new[] { "old_a.txt", "old_z.txt", "keep.txt", "old_dir/old_b.txt", "old_dir/sub_old/c_old.txt" })
			{
				string path = Path.Combine(dir, name);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, name.ToUpper());
			}
			return dir;
		}

		/// <summary>
		/// Every file and folder under dir, relative and sorted.
		/// </summary>
		static string Tree(string dir)
		{
			// Paths come out relative with "/" separators. The ordinal sort puts a folder just
			// before its children, for example "new_dir" before "new_dir/new_b.txt".
			return string.Join(",", Directory.GetFileSystemEntries(dir, "*", SearchOption.AllDirectories).Select(p => p.Substring(dir.Length + 1)).OrderBy(p => p, StringComparer.Ordinal));
		}

		static string Found(string dir, params string[] args)
		{
			// The search term, root and /subdirectories are fixed, so callers pass only the
			// name-mode switch.
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out string output, args.Concat(new[] { "/search:old", "/include_paths:" + dir, "/subdirectories" }).ToArray()));
			return string.Join(",", output.Split('\n').Where(l => l.StartsWith(dir)).Select(l => l.Substring(dir.Length + 1).Trim()).OrderBy(l => l, StringComparer.Ordinal));
		}

		[Fact]
		public void CommandLineFindsNamesOfFilesFoldersOrBoth()
		{
			string dir = MakeTree();
			// /filesearch matches both files and folders. Each folder is listed like a file, with
			// a count of 1.
			Assert.Equal("old_a.txt : 1,old_dir : 1,old_dir/old_b.txt : 1,old_dir/sub_old : 1,old_dir/sub_old/c_old.txt : 1,old_z.txt : 1", Found(dir, "/filesearch"));
			Assert.Equal("old_a.txt : 1,old_dir/old_b.txt : 1,old_dir/sub_old/c_old.txt : 1,old_z.txt : 1", Found(dir, "/filenames"));
			Assert.Equal("old_dir : 1,old_dir/sub_old : 1", Found(dir, "/directories"));
			Assert.Equal("", Found(dir));
		}

		[Fact]
		public void CommandLineRenamesNamesUpToTheReplaceLimit()
		{
			string dir = MakeTree();
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out string output, "/search:old", "/replace:new", "/replace_action:REPLACE", "/include_paths:" + dir, "/subdirectories", "/filesearch"));
			// Six names were found but only five were replaced.
			Assert.Contains("Matches Replaced : 5 in 6 Files", output);
			// Children of renamed folders are still reached; the sixth name stays (5 replaces).
			Assert.Equal("keep.txt,new_a.txt,new_dir,new_dir/new_b.txt,new_dir/sub_new,new_dir/sub_new/c_old.txt,new_z.txt", Tree(dir));

			dir = MakeTree();
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out output, "/search:old", "/replace:new", "/replace_action:REPLACE", "/include_paths:" + dir, "/subdirectories", "/directories"));
			// With /directories only the two folders are renamed. Every file keeps its old name,
			// even inside a renamed folder.
			Assert.Equal("keep.txt,new_dir,new_dir/old_b.txt,new_dir/sub_new,new_dir/sub_new/c_old.txt,old_a.txt,old_z.txt", Tree(dir));
		}

		[Fact]
		public void CommandLineRenameToAnExistingNameIsReportedAndOverwritesNothing()
		{
			string dir = MakeTree();
			File.WriteAllText(Path.Combine(dir, "new_a.txt"), "kept");
			// Only old_a.txt holds "old_a". Its new name, new_a.txt, already exists, yet the run
			// still ends with exit code 0.
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out string output, "/search:old_a", "/replace:new_a", "/replace_action:REPLACE", "/include_paths:" + dir, "/filenames"));
			Assert.Contains("Error could not replace text for file :" + Path.Combine(dir, "old_a.txt"), output);
			Assert.Contains("already exists", output);
			Assert.Equal("kept", File.ReadAllText(Path.Combine(dir, "new_a.txt")));
			// Both files keep their text: the existing target is not overwritten and the source is
			// not renamed.
			Assert.Equal("OLD_A.TXT", File.ReadAllText(Path.Combine(dir, "old_a.txt")));
		}

		/// <summary>
		/// A smaller tree for the window, below the replace limit: old_a.txt, keep.txt,
		/// old_dir/old_b.txt.
		/// </summary>
		static string MakeWindowTree()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "old_a.txt"), "a");
			File.WriteAllText(Path.Combine(dir, "keep.txt"), "k");
			Directory.CreateDirectory(Path.Combine(dir, "old_dir"));
			File.WriteAllText(Path.Combine(dir, "old_dir", "old_b.txt"), "b");
			return dir;
		}

		static string Lines(string output, string prefix)
		{
			// Unlike Tree, the lines are kept in printed order and are not sorted.
			return string.Join(",", output.Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length).Trim()));
		}

		[Fact]
		public void WindowListsNamesOfFilesFoldersOrBoth()
		{
			string dir = MakeWindowTree();
			Assert.Equal(0, Build.RunWindow("FileNamesBoth", Build.TempDir(), out string output, "Yes", dir));
			// Each result shows its name and type. A folder comes before the file inside it.
			Assert.Equal("old_a.txt (TXT File),old_dir (Folder),old_b.txt (TXT File)", Lines(output, "RESULT: "));
			Assert.Equal(0, Build.RunWindow("FileNamesFilesOnly", Build.TempDir(), out output, "Yes", dir));
			Assert.Equal("old_a.txt (TXT File),old_b.txt (TXT File)", Lines(output, "RESULT: "));
			Assert.Equal(0, Build.RunWindow("FileNamesDirectoriesOnly", Build.TempDir(), out output, "Yes", dir));
			Assert.Equal("old_dir (Folder)", Lines(output, "RESULT: "));
		}

		[Fact]
		public void WindowRenamesTheSelectedNames()
		{
			string dir = MakeWindowTree();
			Assert.Equal(0, Build.RunWindow("FileNamesRename", Build.TempDir(), out string output, "Yes", dir));
			Assert.Contains("MESSAGE: Operation completed successfully", output);
			// All three "old" names are renamed, and keep.txt is untouched.
			Assert.Equal("keep.txt,new_a.txt,new_dir,new_dir/new_b.txt", Tree(dir));
		}

		[Fact]
		public void WindowAsksPerNameWhenConfirmationIsOn()
		{
			string dir = MakeWindowTree();
			Assert.Equal(0, Build.RunWindow("FileNamesRenameConfirm", Build.TempDir(), out string output, "Yes", dir));
			// One CONFIRM line is printed per name, in the form "path: old name -> new name", in
			// the order the names are processed.
			Assert.Equal(
				dir + "/old_a.txt: old_a.txt -> new_a.txt," +
				dir + "/old_dir: old_dir -> new_dir," +
				dir + "/old_dir/old_b.txt: old_b.txt -> new_b.txt", Lines(output, "CONFIRM: "));
			// The folder was skipped, the two files replaced.
			Assert.Equal("keep.txt,new_a.txt,old_dir,old_dir/new_b.txt", Tree(dir));
			Assert.DoesNotContain("ERRORS:", output);
		}

		[Fact]
		public void WindowRenameToAnExistingNameIsReportedAndOverwritesNothing()
		{
			string dir = MakeWindowTree();
			File.WriteAllText(Path.Combine(dir, "new_a.txt"), "kept");
			Assert.Equal(0, Build.RunWindow("FileNamesRenameExisting", Build.TempDir(), out string output, "Yes", dir));
			Assert.Contains("MESSAGE: Operation completed with Errors", output);
			Assert.Contains("ERRORS: Error could not replace text for File : " + Path.Combine(dir, "old_a.txt"), output);
			Assert.Equal("kept", File.ReadAllText(Path.Combine(dir, "new_a.txt")));
			// old_a.txt stays beside the existing new_a.txt. The other file is still renamed, so
			// one failed rename does not stop the rest.
			Assert.Equal("keep.txt,new_a.txt,old_a.txt,old_dir,old_dir/new_b.txt", Tree(dir));
		}
	}
}
