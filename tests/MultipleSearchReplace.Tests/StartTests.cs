/*
 * Starts the program through the window driver, both bare and with a folder argument, and runs its
 * command line with /help to check the usage text.
 */
using System.IO;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// Program's start: the window, the window with a path, and the usage text.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void StartOpensTheMainWindowAndClosesCleanly()
		{
			Assert.Equal(0, Build.RunWindow("Start", Build.TempDir(), out string output, null));
			Assert.Contains("TITLE: Multiple Search and Replace", output);
			Assert.DoesNotContain("INCLUDE:", output);
			// The driver prints this line when the window's thread has not ended within 30 seconds
			// of Close.
			Assert.DoesNotContain("WINDOW DID NOT CLOSE", output);
		}

		[Fact]
		public void StartWithAFolderPutsItIntoTheIncludePaths()
		{
			string dir = Build.TempDir();
			// A folder given as the program's argument shows up in the include paths.
			Assert.Equal(0, Build.RunWindow("Start", Build.TempDir(), out string output, null, dir));
			Assert.Contains("INCLUDE: " + dir, output);
		}

		[Fact]
		public void HelpPrintsTheUsageText()
		{
			Assert.Equal(0, Build.RunMain(Build.TempDir(), out string output, "/help"));
			Assert.Contains("/search:search_string  specifies what to search for", output);
		}
	}
}
