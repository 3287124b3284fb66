using System;
using System.IO;
using System.Windows.Forms;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// The project of pairs, the regular expression menu and the external edit.
	/// </summary>
	static partial class Scenarios
	{
		static bool ExecutingProject()
		{
			Type project = typeof(frmMain).Assembly.GetType("MultipleSearchReplace.SearchProject");
			object instance = project.GetField("Instance").GetValue(null);
			return (bool)project.GetField("ExecutingProject").GetValue(instance);
		}

		static void PrintPair()
		{
			Ui(() => Console.WriteLine("SHOWN: " + ((TextBox)Window.alFindTxt[0]).Text + " " + Window.txtReplace.Text + " " + Window.lblSearchPosition.Text.Replace("\n", " ")));
		}

		/// <summary>
		/// Two pairs: step back and forth, view the details, run the project, remove a pair.
		/// </summary>
		public static void ProjectPairs()
		{
			Ui(() =>
			{
				Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = false;
				((ComboBox)Window.alFilePatternsComboText[0]).Text = "a.txt";
				((TextBox)Window.alFindTxt[0]).Text = "cat";
				Window.txtReplace.Text = "dog";
				Click("tsbAddPair");
				((TextBox)Window.alFindTxt[0]).Text = "sat";
				Window.txtReplace.Text = "ran";
				Click("tsbPreviousPair");
			});
			PrintPair();
			Ui(() => Click("tsbNextPair"));
			PrintPair();
			UiAsync(() => Click("tsbViewDetails"));
			WaitFor(() => Application.OpenForms.Count > 1);
			Ui(() =>
			{
				foreach (Form f in Application.OpenForms)
					if (f is frmMessage) { Console.WriteLine("DETAILS: " + ((frmMessage)f).txtMsg.Text.Replace("\r\n", "|")); f.Close(); break; }
			});
			Ui(() => Click("tsbExecuteProject"));
			WaitFor(() => !ExecutingProject() && NoDialog());
			Console.WriteLine("PROJECT RAN: " + Read("a.txt"));
			Ui(() => Click("tsbRemovePair"));
			PrintPair();
		}

		/// <summary>
		/// A regular expression from the menu: first with no term box chosen, then into the first.
		/// </summary>
		public static void RegExpMenu()
		{
			Ui(() =>
			{
				Console.WriteLine("ENTRIES: " + Window.tiInsertRegExp.DropDownItems.Count);
				Window.tiInsertRegExp.DropDownItems[0].PerformClick();
			});
			WaitFor(() => NoDialog());
			Ui(() =>
			{
				((TextBox)Window.alFindTxt[0]).Focus();
				Window.selFind = 0;
				Window.tiInsertRegExp.DropDownItems[0].PerformClick();
				Console.WriteLine("TERM: " + ((TextBox)Window.alFindTxt[0]).Text + " REGEXP: " + Window.chkRegexp.Checked);
			});
		}

		/// <summary>
		/// Opens the first result in the external application of the options.
		/// </summary>
		public static void ExternalEdit()
		{
			Term("cat");
			Find();
			Ui(() =>
			{
				Window.lv0Results.Items[0].Selected = true;
				Click("externalEditToolStripMenuItem");
			});
			WaitFor(() => File.Exists(Path.Combine(Dir(), "edited.txt")));
			Console.WriteLine("EDITED: " + File.ReadAllText(Path.Combine(Dir(), "edited.txt")).Trim());
		}
	}
}
