using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MultipleSearchReplace;
using static WindowDriver.Driver;

namespace WindowDriver
{
	/// <summary>
	/// The options window (frmOptions): its settings saved and used after a restart, and the
	/// inputs it refuses.
	/// </summary>
	static partial class Scenarios
	{
		static T Field<T>(object form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		static void Invoke(object form, string method)
		{
			form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });
		}

		static frmOptions OpenOptions()
		{
			frmOptions frm = null;
			Ui(() => { frm = new frmOptions(); frm.Show(Window); });
			FieldInfo loaded = typeof(Form).GetField("is_loaded", BindingFlags.NonPublic | BindingFlags.Instance);
			WaitFor(() => (bool)loaded.GetValue(frm));
			Ui(() => { });
			return frm;
		}

		/// <summary>
		/// Selects the row of the encoding grid with the code page.
		/// </summary>
		static void SelectEncoding(frmOptions frm, int codepage)
		{
			DataGridView dg = Field<DataGridView>(frm, "dgEncoding");
			foreach (DataGridViewRow row in dg.Rows)
			{
				if ((int)row.Cells["codepage"].Value != codepage) continue;
				dg.CurrentCell = row.Cells[0];
				dg.ClearSelection();
				row.Selected = true;
			}
		}

		/// <summary>
		/// Prints every setting the options window shows.
		/// </summary>
		static void PrintOptions(frmOptions frm)
		{
			DataGridView dg = Field<DataGridView>(frm, "dgEncoding");
			string encoding = dg.SelectedRows.Count > 0 ? dg.SelectedRows[0].Cells["codepage"].Value.ToString() : "none";
			Console.WriteLine("OPTIONS: context " + Field<NumericUpDown>(frm, "nudContextLines").Value
				+ ", backup " + Field<CheckBox>(frm, "chkBackup").Checked + " " + Field<TextBox>(frm, "txtBackupExtension").Text
				+ ", do not search backups " + Field<CheckBox>(frm, "chkBackupDoNotSearch").Checked
				+ ", include file name " + Field<CheckBox>(frm, "chkIncludeFilenameForCopySave").Checked
				+ ", encoding " + Field<CheckBox>(frm, "chkEncDefault").Checked + " " + Field<CheckBox>(frm, "chkEncCustom").Checked + " " + encoding + " autodetect " + Field<CheckBox>(frm, "chkEncAutodetect").Checked
				+ ", line numbers " + Field<CheckBox>(frm, "chkShowLineNumbers").Checked
				+ ", edit " + Field<TextBox>(frm, "txtEditApplication").Text + " " + Field<TextBox>(frm, "txtEditParameters").Text
				+ ", new line " + Field<RadioButton>(frm, "rdNewLineWindows").Checked + " " + Field<RadioButton>(frm, "rdNewLineUnix").Checked + " " + Field<RadioButton>(frm, "rdNewLineMac").Checked
				+ ", escapes " + Field<CheckBox>(frm, "chkReplaceEscapedSequences").Checked
				+ ", office " + Field<CheckBox>(frm, "chkWord").Checked + " " + Field<CheckBox>(frm, "chkExcel").Checked + " " + Field<CheckBox>(frm, "chkPowerpoint").Checked + " " + Field<CheckBox>(frm, "chkPDF").Checked + " " + Field<CheckBox>(frm, "chkRTF").Checked
				+ ", archives " + Field<CheckBox>(frm, "chkZIP").Checked + " " + Field<CheckBox>(frm, "chkRAR").Checked + " " + Field<CheckBox>(frm, "chkGzip").Checked + " " + Field<CheckBox>(frm, "chkTAR").Checked + " " + Field<CheckBox>(frm, "chkBZIP2").Checked
				+ ", confirmation " + Field<CheckBox>(frm, "chkShowReplaceConfirmation").Checked);
		}

		/// <summary>
		/// Changes every setting of the options window and presses OK.
		/// </summary>
		public static void SetOptions()
		{
			frmOptions frm = OpenOptions();
			Ui(() =>
			{
				PrintOptions(frm);
				Field<NumericUpDown>(frm, "nudContextLines").Value = 1;
				Field<CheckBox>(frm, "chkBackup").Checked = true;
				Field<TextBox>(frm, "txtBackupExtension").Text = ".orig";
				Field<CheckBox>(frm, "chkBackupDoNotSearch").Checked = false;
				Field<CheckBox>(frm, "chkIncludeFilenameForCopySave").Checked = false;
				Field<CheckBox>(frm, "chkEncCustom").Checked = true;
				SelectEncoding(frm, 28591);
				Field<CheckBox>(frm, "chkEncAutodetect").Checked = false;
				Field<CheckBox>(frm, "chkShowLineNumbers").Checked = false;
				Field<TextBox>(frm, "txtEditApplication").Text = "gedit";
				Field<TextBox>(frm, "txtEditParameters").Text = "-s %1";
				Field<RadioButton>(frm, "rdNewLineMac").Checked = true;
				Field<CheckBox>(frm, "chkReplaceEscapedSequences").Checked = true;
				Field<CheckBox>(frm, "chkWord").Checked = false;
				Field<CheckBox>(frm, "chkPDF").Checked = false;
				Field<CheckBox>(frm, "chkZIP").Checked = false;
				Field<CheckBox>(frm, "chkTAR").Checked = false;
				Field<CheckBox>(frm, "chkShowReplaceConfirmation").Checked = false;
				Invoke(frm, "btnOK_Click");
				Console.WriteLine("DIALOG: " + frm.DialogResult);
				frm.Close();
			});
		}

		/// <summary>
		/// After SetOptions in an earlier start: the options window shows the saved settings, and
		/// a search shows one context line, reads files as Latin-1, and a replace turns escape
		/// sequences and new lines of the replace text into characters, keeps an ".orig" backup
		/// and asks nothing in a confirmation window; a later search looks into the backup.
		/// </summary>
		public static void UseOptions()
		{
			string dir = Dir();
			frmOptions frm = OpenOptions();
			Ui(() => { PrintOptions(frm); frm.Close(); });
			Ui(() => Console.WriteLine("CONFIRMATION MENU: " + Window.showReplaceConfirmationWindowToolStripMenuItem.Checked));

			FindIn("ctx.txt", "cat", 1, "");
			Ui(() => Console.WriteLine("CONTEXT: " + ((SearchResultMatch)Window.lst1ResultsContext.SearchResultMatches[0]).SearchResultContext.context.Replace("\n", "|")));

			FindIn("enc.txt", "caf\u00e9", 1, "");
			Ui(() => Console.WriteLine("LATIN-1 FOUND: " + Window.lv0Results.Items.Count));

			FindIn("rep.txt", "cat", 1, "dog\r\n\\t.");
			string file = Path.Combine(dir, "rep.txt");
			UiAsync(() => Click("tsbReplace"));
			WaitFor(() => (ConfirmationVisible()) || (File.ReadAllText(file) != "a cat\n" && NoDialog()));
			bool asked = false;
			Ui(() => asked = ConfirmationVisible());
			Console.WriteLine("CONFIRMATION WINDOW: " + asked);
			if (asked) Answer("Cancel");
			WaitFor(() => NoDialog());
			Console.WriteLine("REPLACED: " + File.ReadAllText(file).Replace("\r", "<CR>").Replace("\t", "<TAB>").Replace("\n", "<LF>"));
			Console.WriteLine("BACKUP: .orig " + File.Exists(file + ".orig") + ", .bak " + File.Exists(file + ".bak"));
			Ui(() => ((ComboBox)Window.alFilePatternsComboText[0]).Text = "rep.txt*");
			Find();
			PrintResults();
		}

		/// <summary>
		/// OK with an empty backup extension, then with a custom encoding and no row chosen; then
		/// Cancel. Opened from the main window's menu.
		/// </summary>
		public static void OptionsMistakes()
		{
			UiAsync(() => Click("optionsToolStripMenuItem"));
			frmOptions frm = null;
			WaitFor(() => { foreach (Form f in Application.OpenForms) if (f is frmOptions && f.Visible) frm = (frmOptions)f; return frm != null; });
			Ui(() =>
			{
				Field<TextBox>(frm, "txtBackupExtension").Text = "";
				Field<NumericUpDown>(frm, "nudContextLines").Value = 5;
				Invoke(frm, "btnOK_Click");
				Console.WriteLine("AFTER EMPTY EXTENSION: " + frm.Visible + " " + frm.DialogResult);
				Field<TextBox>(frm, "txtBackupExtension").Text = ".b";
				Field<CheckBox>(frm, "chkEncCustom").Checked = true;
				Field<DataGridView>(frm, "dgEncoding").ClearSelection();
				Invoke(frm, "btnOK_Click");
				Console.WriteLine("AFTER NO ENCODING: " + frm.Visible + " " + frm.DialogResult);
				Invoke(frm, "btnCancel_Click");
			});
			WaitFor(() => !frm.Visible);
			// Nothing was saved: the settings file holds none of the values typed.
			string settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Multiple Search and Replace", "settings.xml");
			Console.WriteLine("SAVED: " + (File.Exists(settings) ? File.ReadAllText(settings) : "nothing"));
		}
	}
}
