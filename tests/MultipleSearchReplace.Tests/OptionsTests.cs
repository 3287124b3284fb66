/*
 * Sets options in one driven run of the program and reads them back in a second run that shares
 * the same home folder, so the settings must survive on disk. A second test checks that the dialog
 * refuses an empty backup extension or no encoding and saves nothing. Message boxes are answered
 * with the button passed as the fourth argument.
 */
using System.IO;
using System.Text;
using Xunit;

namespace MultipleSearchReplace.Tests
{
	/// <summary>
	/// The options window (frmOptions), through tests/WindowDriver/OptionsScenarios.cs.
	/// </summary>
	public class OptionsTests
	{
		[Fact]
		public void SettingsSurviveARestartAndChangeWhatTheyName()
		{
			string dir = Build.TempDir();
			File.WriteAllText(Path.Combine(dir, "ctx.txt"), "zero\none\ntwo cat\nthree\nfour\n");
			// Code page 28591 is ISO-8859-1, so the é is written as one byte rather than the two
			// bytes UTF-8 would use, and LATIN-1 FOUND checks that the file is read with that code
			// page.
			File.WriteAllBytes(Path.Combine(dir, "enc.txt"), Encoding.GetEncoding(28591).GetBytes("caf\u00e9\n"));
			File.WriteAllText(Path.Combine(dir, "rep.txt"), "a cat\n");
			string home = Build.TempDir();

			Assert.Equal(0, Build.RunWindow("SetOptions", home, out string output, "Yes", dir));
			Assert.Contains("DIALOG: OK", output);

			// Uses the same home as the first run, so the options printed here are the ones saved
			// there.
			Assert.Equal(0, Build.RunWindow("UseOptions", home, out output, "Yes", dir));
			Assert.Contains("OPTIONS: context 1, backup True .orig, do not search backups False, include file name False, encoding False True 28591 autodetect False, line numbers False, edit gedit -s %1, new line False False True, escapes True, office False True True False True, archives False True True False True, confirmation False", output);
			Assert.Contains("CONFIRMATION MENU: False", output);
			// One line before the match's line (the context starts at the line break before it)
			// and one after it.
			Assert.Matches(@"(?m)^CONTEXT: \|?one\|two cat\|three$", output);
			Assert.Contains("LATIN-1 FOUND: 1", output);
			Assert.Contains("CONFIRMATION WINDOW: False", output);
			Assert.Contains("REPLACED: a dog<CR><TAB>.<LF>", output);
			// The backup takes the chosen .orig extension instead of .bak, and the results list it
			// as rep.txt.orig.
			Assert.Contains("BACKUP: .orig True, .bak False", output);
			Assert.Contains("RESULT: rep.txt.orig", output);
		}

		[Fact]
		public void AnEmptyBackupExtensionOrNoEncodingIsRefused()
		{
			Assert.Equal(0, Build.RunWindow("OptionsMistakes", Build.TempDir(), out string output, null, Build.TempDir()));
			Assert.Contains("MESSAGE: Please insert a valid Extension for the Backup Files", output);
			Assert.Contains("AFTER EMPTY EXTENSION: True None", output);
			Assert.Contains("MESSAGE: Please select an encoding !", output);
			Assert.Contains("AFTER NO ENCODING: True None", output);
			Assert.Contains("SAVED: nothing", output);
		}
	}
}
