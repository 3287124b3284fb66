using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// Name search and rename (#8) on the folder given to the program: each scenario finds "old"
	/// in the names, prints the results as "RESULT: name (type)", and the renaming ones replace it
	/// with "new" and print the tree after as "TREE: relative path".
	/// </summary>
	static partial class Scenarios
	{
		public static void FileNamesBoth() { FindNames(true, true); }

		public static void FileNamesFilesOnly() { FindNames(true, false); }

		public static void FileNamesDirectoriesOnly() { FindNames(false, true); }

		/// <summary>
		/// Renames every result with the confirmation window off.
		/// </summary>
		public static void FileNamesRename()
		{
			FindNames(true, true);
			Rename(false);
			PrintTree();
		}

		/// <summary>
		/// Renames with the confirmation window on: it is asked once per name, printed as
		/// "CONFIRM: path: from -> to"; the second name is skipped, the others replaced.
		/// </summary>
		public static void FileNamesRenameConfirm()
		{
			FindNames(true, true);
			Rename(true, "Replace", "Skip", "Replace");
			PrintTree();
		}

		/// <summary>
		/// Renames files only: a new name that already exists is reported in the errors window,
		/// printed as "ERRORS: text".
		/// </summary>
		public static void FileNamesRenameExisting()
		{
			FindNames(true, false);
			Rename(false);
			PrintTree();
		}

		private static string Folder()
		{
			string dir = null;
			Ui(() => dir = (string)Window.lstIncludePaths.Items[0]);
			return dir;
		}

		private static void FindNames(bool files, bool directories)
		{
			WaitFor(() => Window.lstIncludePaths.Items.Count > 0);
			Ui(() =>
			{
				((TextBox)Window.alFindTxt[0]).Text = "old";
				Window.chkFilenameSearch.Checked = true;
				Window.chkFilenameFile.Checked = files;
				Window.chkFilenameDirectory.Checked = directories;
				Window.chkSubdirectories.Checked = true;
				((ToolStripButton)typeof(frmMain).GetField("tsbFind", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window)).PerformClick();
			});
			WaitFor(() => Window.lv0Results.Items.Count > 0);
			Ui(() =>
			{
				foreach (ListViewItem item in Window.lv0Results.Items)
					Console.WriteLine("RESULT: " + item.Text + " (" + item.SubItems[5].Text + ")");
			});
		}

		/// <summary>
		/// Selects every result and runs the window's replace; with confirmation on, presses the
		/// given buttons of the confirmation window one per question.
		/// </summary>
		private static void Rename(bool confirm, params string[] buttons)
		{
			bool done = false;
			Ui(() =>
			{
				Window.txtReplace.Text = "new";
				Window.cmbActionType.SelectedIndex = 1;
				Window.tcFind.SelectedIndex = 2;
				foreach (ListViewItem item in Window.lv0Results.Items)
					item.Selected = true;
				Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = confirm;
			});
			// ReplaceHelper is internal to the program, so its replace is called by reflection.
			MethodInfo replaceAll = typeof(frmMain).Assembly.GetType("MultipleSearchReplace.ReplaceHelper").GetMethod("ReplaceAllForFile");
			UiAsync(() => { replaceAll.Invoke(null, null); done = true; });
			foreach (string button in buttons)
			{
				WaitFor(() => ConfirmationVisible());
				Ui(() =>
				{
					frmReplaceConfirmation f = frmReplaceConfirmation.Instance;
					Console.WriteLine("CONFIRM: " + f.File + ": " + f.ReplaceFromText + " -> " + f.ReplaceToText);
					FindButton(ConfirmationDialog(), button).PerformClick();
				});
			}
			// The errors window of a replace is modal: its text is printed and it is closed.
			WaitFor(() =>
			{
				foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				{
					if (f is frmMessage && f.Visible)
					{
						Console.WriteLine("ERRORS: " + ((frmMessage)f).txtMsg.Text.Replace("\r\n", " "));
						f.Close();
					}
				}
				return done;
			});
		}

		private static Button FindButton(Control parent, string text)
		{
			foreach (Control c in parent.Controls)
			{
				if (c is Button && c.Text == text) return (Button)c;
				Button b = FindButton(c, text);
				if (b != null) return b;
			}
			return null;
		}

		private static void PrintTree()
		{
			string dir = Folder();
			foreach (string path in Directory.GetFileSystemEntries(dir, "*", SearchOption.AllDirectories))
				Console.WriteLine("TREE: " + path.Substring(dir.Length + 1));
		}
	}
}
