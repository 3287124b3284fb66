using System;
using System.IO;
using System.Windows.Forms;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// One public static method per window test; each prints what its test checks. The folder
	/// the program is started with is the first include path.
	/// </summary>
	static partial class Scenarios
	{
		public static void Start()
		{
			Ui(() =>
			{
				Console.WriteLine("TITLE: " + Window.Text);
				foreach (object path in Window.lstIncludePaths.Items)
					Console.WriteLine("INCLUDE: " + path);
			});
		}

		static string Dir()
		{
			string dir = "";
			Ui(() => dir = Window.lstIncludePaths.Items[0].ToString());
			return dir;
		}

		static void PrintResults()
		{
			Ui(() =>
			{
				foreach (ListViewItem lvi in Window.lv0Results.Items)
					Console.WriteLine("RESULT: " + lvi.Text + " " + lvi.SubItems[2].Text);
			});
		}

		/// <summary>
		/// "cat" AND NOT "sat"; then the first result's matches, context and editor.
		/// </summary>
		public static void FindAndShowResults()
		{
			Ui(() =>
			{
				((TextBox)Window.alFindTxt[0]).Text = "cat";
				Window.btnFindAdd_Click(null, null);
				((ComboBox)Window.alFindOperation[1]).SelectedIndex = 2;
				((TextBox)Window.alFindTxt[1]).Text = "sat";
			});
			Find();
			PrintResults();
			Ui(() =>
			{
				Console.WriteLine("TAB: " + Window.tcFind.SelectedTab.Text);
				Window.lv0Results.Items[0].Selected = true;
				Window.lst0ResultDetails.SelectedIndex = 1;
				Console.WriteLine("MATCHES: " + Window.lst0ResultDetails.Items.Count);
				SearchResultMatch srm = (SearchResultMatch)Window.lst1ResultsContext.SearchResultMatches[1];
				Console.WriteLine("CONTEXT: " + srm.SearchResultContext.context.Replace("\n", "|"));
				Console.WriteLine("EDITOR: " + Window.rtbResult.Text.Replace("\n", "|"));
				Console.WriteLine("CARET: " + Window.rtbResult.SelectionStart);
				Console.WriteLine("EDITOR WINDOW: [" + Field<RichTextBox>(new frmEditor(), "rtbText").Text + "]");
			});
		}

		/// <summary>
		/// Three searches the code refuses: no include path, an empty term, an invalid pattern.
		/// </summary>
		public static void FindMistakes()
		{
			Ui(() => ((TextBox)Window.alFindTxt[0]).Text = "cat");
			string dir = Dir();
			Ui(() => Window.lstIncludePaths.Items.Clear());
			Find();
			Ui(() => { Window.lstIncludePaths.Items.Add(dir); ((TextBox)Window.alFindTxt[0]).Text = ""; });
			Find();
			Ui(() => { ((TextBox)Window.alFindTxt[0]).Text = "ca(t"; Window.chkRegexp.Checked = true; });
			Find();
			PrintResults();
		}

		/// <summary>
		/// Replaces "cat" with "dog" in the found file, then undoes it from the backup.
		/// </summary>
		public static void ReplaceAndUndo()
		{
			string file = Path.Combine(Dir(), "a.txt");
			Ui(() =>
			{
				((TextBox)Window.alFindTxt[0]).Text = "cat";
				Window.txtReplace.Text = "dog";
				Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = false;
			});
			Find();
			Ui(() =>
			{
				Window.lv0Results.Items[0].Selected = true;
				Click("tsbReplace");
			});
			Console.WriteLine("REPLACED: " + File.ReadAllText(file).Replace("\n", "|"));
			Console.WriteLine("BACKUP: " + File.Exists(file + ".bak"));
			Ui(() => Click("undoToolStripMenuItem2"));
			Console.WriteLine("UNDONE: " + File.ReadAllText(file).Replace("\n", "|"));
		}

		/// <summary>
		/// A project of two pairs saved to the folder's p.msr, after a first save of one pair.
		/// </summary>
		public static void SaveProject()
		{
			string dir = Dir();
			Ui(() =>
			{
				((TextBox)Window.alFindTxt[0]).Text = "cat";
				Window.txtReplace.Text = "dog";
				Window.SaveProject(Path.Combine(dir, "p.msr"));
				Click("tsbAddPair");
				((TextBox)Window.alFindTxt[0]).Text = "bird";
				Window.cmbActionType.SelectedIndex = 3;
				Window.chkIgnoreCase.Checked = true;
				Window.SaveProject(Path.Combine(dir, "p.msr"));
			});
		}

		/// <summary>
		/// Loads p.msr and prints each pair as the window shows it.
		/// </summary>
		public static void LoadProject()
		{
			string dir = Dir();
			Ui(() =>
			{
				Window.recentProjectsToolStripMenuItem.ShowDropDown();
				Console.WriteLine("RECENT: " + Window.recentProjectsToolStripMenuItem.DropDownItems[0].Text);
				Window.recentProjectsToolStripMenuItem.DropDownItems[0].PerformClick();
				string[] position = Window.lblSearchPosition.Text.Split('\n')[1].Split('/');
				for (int i = 0; i < int.Parse(position[1].Trim()); i++)
				{
					Window.ShowPair(i);
					Console.WriteLine("PAIR: " + ((TextBox)Window.alFindTxt[0]).Text + " " + Window.txtReplace.Text + " " + Window.cmbActionType.SelectedIndex + " " + Window.chkIgnoreCase.Checked + " " + Window.lstIncludePaths.Items[0]);
				}
				Console.WriteLine("POSITION: " + Window.lblSearchPosition.Text.Replace("\n", " "));
				((TextBox)Window.alFindTxt[0]).Text = "changed";
				Window.LoadProject(Path.Combine(dir, "p.msr"));
				Console.WriteLine("KEPT: " + ((TextBox)Window.alFindTxt[0]).Text);
			});
		}
	}
}
