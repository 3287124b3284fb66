using System;
using System.Reflection;
using System.Windows.Forms;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// Office documents (issue 10): the folder given last to the program is searched for "apple", with
	/// or without the Microsoft Word option, and every match is printed as
	/// "MATCH: file value kind place", kind being Word, Excel, PowerPoint or text.
	/// </summary>
	static partial class Scenarios
	{
		/// <summary>
		/// Searches with the Word option, then replaces "apple" by "pear" in all result files
		/// through the Replace of the Results tab.
		/// </summary>
		public static void OfficeReplace()
		{
			OfficeSearch(true);
			bool done = false;
			Ui(() =>
			{
				foreach (ListViewItem item in Window.lv0Results.Items)
					item.Selected = true;
				Window.tcFind.SelectedIndex = 2;
				Window.showReplaceConfirmationWindowToolStripMenuItem.Checked = false;
			});
			UiAsync(() =>
			{
				typeof(frmMain).Assembly.GetType("MultipleSearchReplace.ReplaceHelper").GetMethod("ReplaceAllForFile").Invoke(null, null);
				done = true;
			});
			// The driver answers Yes to "Are you sure"; the closing message has only OK, which
			// is clicked here if the driver has not.
			WaitFor(() =>
			{
				if (done) return true;
				foreach (Form f in Application.OpenForms)
				{
					FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					if (f.Visible && text != null && ((string)text.GetValue(f)).StartsWith("Operation completed"))
					{
						Console.WriteLine("MESSAGE: " + text.GetValue(f));
						foreach (Control c in f.Controls)
							if (c is Button) { ((Button)c).PerformClick(); break; }
						break;
					}
				}
				return false;
			});
			Console.WriteLine("REPLACED");
		}

		public static void OfficePlain()
		{
			OfficeSearch(false);
		}

		private static void OfficeSearch(bool word)
		{
			string[] args = Environment.GetCommandLineArgs();
			Ui(() =>
			{
				if (!Window.lstIncludePaths.Items.Contains(args[args.Length - 1]))
					Window.lstIncludePaths.Items.Add(args[args.Length - 1]);
				((TextBox)Window.alFindTxt[0]).Text = "apple";
				Window.chkMicrosoftWord.Checked = word;
				Window.txtReplace.Text = "pear";
				Window.cmbActionType.SelectedIndex = 1;
				((ToolStripButton)typeof(frmMain).GetField("tsbFind", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window)).PerformClick();
			});
			WaitFor(() => Window.lv0Results.Items.Count > 0 && ((ToolStripButton)typeof(frmMain).GetField("tsbFind", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window)).Enabled);
			Ui(() =>
			{
				foreach (SearchResultFile srf in Window.alSearchResultFiles)
				{
					foreach (SearchResultMatch m in srf.SearchResultMatches)
					{
						string place = "text line " + m.SearchResultContext.line_number;
						if (srf.IsWordDocument)
							place = "Word page " + m.PDFPage;
						else if (srf.IsExcelDocument)
							place = "Excel sheet " + m.SearchResultExcelContext.Worksheet + " cell R" + m.SearchResultExcelContext.Row + "C" + m.SearchResultExcelContext.Col;
						else if (srf.IsPowerPointDocument)
							place = "PowerPoint slide " + m.SearchResultPowerPointContext.Slide + " shape " + m.SearchResultPowerPointContext.Shape;
						Console.WriteLine("MATCH: " + srf.Name + " " + m.value + " " + place);
					}
				}
			});
		}
	}
}
