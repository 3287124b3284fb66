using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// Replace jobs of the main window. Each process replaces at most 5 matches: the limit of the
	/// unregistered copy.
	/// </summary>
	static partial class Scenarios
	{
		static string Read(string name)
		{
			return File.ReadAllText(Path.Combine(Dir(), name)).Replace("\n", "|");
		}

		/// <summary>
		/// Searches only the named file of the folder for term, with the replace action and text.
		/// </summary>
		static void FindIn(string name, string term, int action, string replace)
		{
			Ui(() =>
			{
				((ComboBox)Window.alFilePatternsComboText[0]).Text = name;
				((TextBox)Window.alFindTxt[0]).Text = term;
				Window.cmbActionType.SelectedIndex = action;
				Window.txtReplace.Text = replace;
			});
			Find();
			Ui(() => { Window.tcFind.SelectedIndex = 2; Window.lv0Results.Items[0].Selected = true; });
		}

		static void SetPrivate(object form, string field, string text)
		{
			((Control)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text = text;
		}

		/// <summary>
		/// A CSV file with a record short of the replace column is refused and adds no pair; then
		/// pairs imported from a CSV file with frmImport, then replaced in one run.
		/// </summary>
		public static void ImportPairsAndReplace()
		{
			string dir = Dir();
			Ui(() =>
			{
				Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = false;
				frmImport frm = new frmImport();
				frm.Show(Window);
				SetPrivate(frm, "txtFilePath", Path.Combine(dir, "bad.csv"));
				SetPrivate(frm, "txtFindColumn", "1");
				SetPrivate(frm, "txtReplaceColumn", "2");
				SetPrivate(frm, "txtReplaceAction", "3");
				((ComboBox)frm.GetType().GetField("cmbDelimiter", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm)).SelectedIndex = 2;
				frm.GetType().GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { null, null });
				Console.WriteLine("PAIRS AFTER BAD FILE: " + Window.dtPairs.Rows.Count);
				SetPrivate(frm, "txtFilePath", Path.Combine(dir, "pairs.csv"));
				frm.GetType().GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frm, new object[] { null, null });
				foreach (DataRow dr in Window.dtPairs.Rows)
					Console.WriteLine("PAIR: " + dr["find"] + " > " + dr["replace"] + " " + dr["change"]);
				Console.WriteLine("USE PAIRS: " + Window.chkUsePairsFindReplace.Checked + " " + Window.chkUseTextFindReplace.Checked);
				((ComboBox)Window.alFilePatternsComboText[0]).Text = "a.txt";
			});
			Find();
			Ui(() => { Window.tcFind.SelectedIndex = 2; Window.lv0Results.Items[0].Selected = true; Click("tsbReplace"); });
			Console.WriteLine("REPLACED: " + Read("a.txt"));
		}

		/// <summary>
		/// Presses the confirmation window's buttons in turn as it asks.
		/// </summary>
		static void Answer(params string[] buttons)
		{
			foreach (string text in buttons)
			{
				WaitFor(() => ConfirmationVisible());
				Ui(() =>
				{
					Console.WriteLine("ASKED: " + frmReplaceConfirmation.Instance.ReplaceFromText.Replace("\n", "|") + " > " + frmReplaceConfirmation.Instance.ReplaceToText.Replace("\n", "|"));
					foreach (Control c in ((Control)ConfirmationDialog().Controls[4]).Controls)
						if (c.Text == text) typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty });
				});
			}
		}

		static bool ReplaceDone;

		/// <summary>
		/// Starts the replace in all found files without waiting; ReplaceDone tells its end.
		/// </summary>
		static void ReplaceFound()
		{
			ReplaceDone = false;
			Ui(() => { Window.tcFind.SelectedIndex = 2; foreach (ListViewItem lvi in Window.lv0Results.Items) lvi.Selected = true; });
			UiAsync(() => { Click("tsbReplace"); ReplaceDone = true; });
		}

		/// <summary>
		/// Replace, Skip, Replace All in File and Skip All. Each question counts toward the 5
		/// replaces of the unregistered copy.
		/// </summary>
		public static void ConfirmEachReplace()
		{
			Ui(() => { Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = true; ((TextBox)Window.alFindTxt[0]).Text = "cat"; Window.txtReplace.Text = "dog"; ((ComboBox)Window.alFilePatternsComboText[0]).Text = "r1*.txt"; });
			Find();
			ReplaceFound();
			Answer("Replace", "Skip", "Replace All in File", "Skip All");
			WaitFor(() => ReplaceDone);
			Console.WriteLine("ROUND1: " + Read("r11.txt") + " " + Read("r12.txt") + " " + Read("r13.txt"));
		}

		/// <summary>
		/// Cancel at the first question: nothing is replaced; then Replace All at the first.
		/// </summary>
		public static void ConfirmCancel()
		{
			Ui(() => { Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = true; ((TextBox)Window.alFindTxt[0]).Text = "cat"; Window.txtReplace.Text = "dog"; ((ComboBox)Window.alFilePatternsComboText[0]).Text = "r2*.txt"; });
			Find();
			ReplaceFound();
			Answer("Cancel");
			WaitFor(() => ReplaceDone);
			Console.WriteLine("CANCELLED: " + Read("r21.txt") + " " + Read("r22.txt"));
			Find();
			ReplaceFound();
			Answer("Replace All");
			WaitFor(() => ReplaceDone);
			Console.WriteLine("REPLACED ALL: " + Read("r21.txt") + " " + Read("r22.txt"));
		}

		/// <summary>
		/// The selected match only, text between two values, a named group, and a replace list.
		/// </summary>
		public static void ReplaceActions()
		{
			Ui(() => Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = false);
			FindIn("x.txt", "cat", 3, "!");
			Ui(() => { Window.lst0ResultDetails.SelectedIndex = 1; Click("tsbReplaceSelected"); });
			Console.WriteLine("INSERT AFTER SELECTED: " + Read("x.txt"));

			Ui(() => { ((CheckBox)Window.alFindBetweenChk[0]).Checked = true; ((TextBox)Window.alFindBetweenFrom[0]).Text = "<"; ((TextBox)Window.alFindBetweenTo[0]).Text = ">"; });
			FindIn("y.txt", "b", 8, "");
			Ui(() =>
			{
				Window.ReplaceBetweenControl.chkTextBefore.Checked = true;
				Window.ReplaceBetweenControl.txtBetweenBefore.Text = "[";
				Window.ReplaceBetweenControl.chkTextAfter.Checked = true;
				Window.ReplaceBetweenControl.txtBetweenAfter.Text = "]";
				Click("tsbReplace");
				((CheckBox)Window.alFindBetweenChk[0]).Checked = false;
			});
			Console.WriteLine("BETWEEN: " + Read("y.txt"));

			Ui(() => Window.chkRegexp.Checked = true);
			FindIn("z.txt", @"(?<n>\d+)px", 9, "");
			Ui(() =>
			{
				Window.ReplaceMatchGroup.txtMatchGroupName.Text = "n";
				Window.ReplaceMatchGroup.txtMatchGroupValue.Text = "42";
				Click("tsbReplace");
				Window.chkRegexp.Checked = false;
			});
			Console.WriteLine("GROUP: " + Read("z.txt"));

			FindIn("w.txt", "cat", 7, Path.Combine(Dir(), "list.txt"));
			Ui(() => Click("tsbReplace"));
			Console.WriteLine("LIST: " + Read("w.txt"));
		}
	

		/// <summary>
		/// Replace with no file selected, with a replace list and a replace file that do not exist.
		/// </summary>
		public static void ReplaceMistakes()
		{
			FindIn("a.txt", "cat", 1, "dog");
			Ui(() => { Window.lv0Results.SelectedItems.Clear(); Click("tsbReplace"); });
			Ui(() => { Window.lv0Results.Items[0].Selected = true; Window.cmbActionType.SelectedIndex = 7; Window.txtReplace.Text = Path.Combine(Dir(), "nolist.txt"); Click("tsbReplace"); });
			Ui(() => { Window.cmbActionType.SelectedIndex = 1; Window.txtReplace.Text = "Replace with file : " + Path.Combine(Dir(), "nofile.txt"); Click("tsbReplace"); });
			Console.WriteLine("FILE: " + Read("a.txt"));
		}
	}
}
