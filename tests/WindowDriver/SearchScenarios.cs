/*
 * Drives the main window's search options through its controls and prints the files each search
 * finds, one labelled line per search. Term fills the first term box, and PrintFind runs Find and
 * then writes the label followed by each result's name and third column. FindOptions changes one
 * option at a time and turns it back before the next, because every later search reads whatever
 * the window still holds. FindCancel presses Find and Cancel together, and PathButtons rebuilds
 * the path lists with the private path box and buttons.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// Search options of the main window, each read through GetSearchCriteria by the one search
	/// code of the program.
	/// </summary>
	static partial class Scenarios
	{
		static void Term(string text)
		{
			Ui(() => ((TextBox)Window.alFindTxt[0]).Text = text);
		}

		static void PrintFind(string label)
		{
			Find();
			Ui(() =>
			{
				string names = "";
				// Each result adds " name(column)", so two results print as "LABEL: a.txt(x)
				// b.txt(y)", and an empty list prints only the label and a colon.
				foreach (ListViewItem lvi in Window.lv0Results.Items) names += " " + lvi.Text + "(" + lvi.SubItems[2].Text + ")";
				Console.WriteLine(label + ":" + names);
			});
		}

		/// <summary>
		/// NEAR, whole word with ignore case, a file pattern, a line bound, an archive, an
		/// excluded file, and a search in the results only.
		/// </summary>
		public static void FindOptions()
		{
			Ui(() =>
			{
				ComboBox op = (ComboBox)Window.alFindOperation[0];
				// Choosing NEAR fills the row's near boxes instead; the print below checks whether
				// the plain term box is still visible.
				op.SelectedIndex = frmMain.CMB_INDEX_NEAR_FIND_OPERATION;
				((ComboBox)Window.alFindNearValue[0]).Text = "cat";
				((TextBox)Window.alFindNearVal[0]).Text = "1";
				((ComboBox)Window.alFindNearType[0]).SelectedIndex = 1;
				((ComboBox)Window.alFindNearValue2[0]).Text = "sat";
				Console.WriteLine("NEAR ROW SHOWS TERM BOX: " + ((TextBox)Window.alFindTxt[0]).Visible);
			});
			PrintFind("NEAR");

			// Each filter is turned off again right after its own search, so later searches are
			// not narrowed by it.
			Ui(() => { Window.chkSizeMinimum.Checked = true; Window.nudSizeMinimum.Value = 1; });
			PrintFind("AT LEAST 1 KB");
			Ui(() => { Window.chkSizeMinimum.Checked = false; Window.chkDateBetween.Checked = true; Window.datDateFrom.Value = new DateTime(2000, 1, 1); Window.datDateTo.Value = new DateTime(2001, 1, 1); });
			PrintFind("MODIFIED IN 2000");
			Ui(() => Window.chkDateBetween.Checked = false);

			// Operation index 0 takes the first row out of NEAR, so the whole-word search uses the
			// term box again.
			Ui(() => { ((ComboBox)Window.alFindOperation[0]).SelectedIndex = 0; Window.chkWholeWord.Checked = true; Window.chkIgnoreCase.Checked = true; Window.chkFindOnly.Checked = true; });
			Term("CAT");
			PrintFind("WHOLE WORD");
			Ui(() =>
			{
				// Only b.txt is selected, so the details list holds its matches when the first
				// context menu item sorts them.
				foreach (ListViewItem lvi in Window.lv0Results.Items) lvi.Selected = lvi.Text == "b.txt";
				ContextMenuStrip menu = Window.lst0ResultDetails.ContextMenuStrip;
				menu.Show(Window.lst0ResultDetails, 0, 0);
				menu.Items[0].PerformClick();
				menu.Close();
				Console.WriteLine("SORTED ASCENDING: " + Window.lst0ResultDetails.Items[0] + " " + Window.lst0ResultDetails.Items[1]);
				Window.chkFindOnly.Checked = false;
			});

			// Adds a second file pattern row, whose operation index 1 with "b*" is the exclusion
			// the label names.
			Ui(() => { Window.chkWholeWord.Checked = false; Window.chkIgnoreCase.Checked = false; Window.btnFilesPatternIncAdd_Click(null, null); ((ComboBox)Window.alFilePatternsComboOperation[1]).SelectedIndex = 1; ((ComboBox)Window.alFilePatternsComboText[1]).Text = "b*"; });
			Term("cat");
			PrintFind("NOT b*");

			// The second row stays, with its text set to "none", for the later searches.
			Ui(() => { ((ComboBox)Window.alFilePatternsComboText[1]).Text = "none"; Window.cmbLineNumber1.SelectedIndex = 1; Window.txtLineNumber1.Text = "2"; });
			PrintFind("LINE 2");

			Ui(() => { Window.cmbLineNumber1.SelectedIndex = 0; Window.chkArchives.Checked = true; });
			PrintFind("ARCHIVES");

			Ui(() => Window.chkArchives.Checked = false);
			// A plain search first, so that a.txt is in the list for the results menu's first item
			// to exclude.
			Find();
			Ui(() =>
			{
				foreach (ListViewItem lvi in Window.lv0Results.Items) lvi.Selected = lvi.Text == "a.txt";
				Window.lv0Results.ContextMenuStrip.Items[0].PerformClick();
				Console.WriteLine("EXCLUDED: " + Window.lstExcludedFiles.Items.Count);
			});
			PrintFind("AFTER EXCLUDE");

			// The search for "dog" then runs over the previous results instead of the folder.
			Ui(() => { Window.lstExcludedFiles.Items.Clear(); Window.chkSearchInResults.Checked = true; Console.WriteLine("TWIN: " + Window.chkSearchInResults2.Checked); });
			Term("dog");
			PrintFind("IN RESULTS");
		}

		/// <summary>
		/// Cancel right after Find stops the search, and the window searches again afterwards.
		/// </summary>
		public static void FindCancel()
		{
			Term("cat");
			// Both clicks run in one Ui call, with no wait between them.
			Ui(() => { Click("tsbFind"); Click("tsbCancel"); });
			WaitFor(() => !Window.tsbCancel.Visible && NoDialog());
			Ui(() => Console.WriteLine("CANCELLED RESULTS: " + Window.lv0Results.Items.Count));
			PrintFind("AGAIN");
		}
	

		/// <summary>
		/// Include and exclude paths typed and added with the path list buttons; then a subfolder
		/// depth of one.
		/// </summary>
		public static void PathButtons()
		{
			string dir = Dir();
			Ui(() =>
			{
				Window.lstIncludePaths.Items.Clear();
				// txtPath and the add buttons are private, so reflection reaches them;
				// PerformClick runs their click handlers.
				TextBox txtPath = (TextBox)typeof(frmMain).GetField("txtPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Window);
				txtPath.Text = dir;
				((Button)typeof(frmMain).GetField("btnIncludeAdd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Window)).PerformClick();
				txtPath.Text = Path.Combine(dir, "sub");
				((Button)typeof(frmMain).GetField("btnExcludeAdd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Window)).PerformClick();
				Console.WriteLine("PATHS: " + Window.lstIncludePaths.Items.Count + " " + Window.lstExcludePaths.Items.Count);
			});
			Term("cat");
			PrintFind("EXCLUDED SUB");
			// The exclude list is cleared first, so the depth 1 search is limited only by the
			// depth.
			Ui(() => { Window.lstExcludePaths.Items.Clear(); Window.nudSubdirectoryDepth.Value = 1; });
			PrintFind("DEPTH 1");
		}
	}
}
