/*
 * Loads named regular expressions from regexp.txt next to the executable into one flat list of
 * alternating names and expressions. It builds the insert-regexp menu from that list. A menu click
 * copies the matching expression into the selected search field and turns on regexp mode. The file
 * holds entries of a name line, one ignored line, then expression lines up to a blank line; lines
 * starting with "#" are skipped between entries.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    class RegExpListHelper
    {
        /// <summary>
        /// Even indices hold names and odd indices hold the expression that follows each name;
        /// AddRegExpListMenuItems and ti_Click rely on this pairing.
        /// </summary>
        public static StringArrayList RegularExpressionList = new StringArrayList();

        public static StringArrayList GetRegularExpressionsFromFile()
        {
            try
            {
                // A new list on each read keeps repeated calls from appending duplicate entries.
                RegularExpressionList = new StringArrayList();

                using (StreamReader sr = new StreamReader(Application.StartupPath + "\\regexp.txt"))
                {
                    string linesr = "";

                    string name = "";
                    string expression = "";

                    while ((linesr = sr.ReadLine()) != null)
                    {
                        if (linesr.StartsWith("#")) continue;
                        name = linesr;
                        // The line right after the name is read and discarded.
                        sr.ReadLine();
                        expression = sr.ReadLine();

                        // Example: lines "Digits", "-", "\d+", "[0-9]+", "" give name "Digits" and
                        // expression "\d+\r\n[0-9]+".
                        while ((linesr = sr.ReadLine()) != null)
                        {
                            if (linesr == string.Empty) break;
                            expression += "\r\n" + linesr;
                        }

                        RegularExpressionList.Add(name);
                        RegularExpressionList.Add(expression);
                    }
                }

                return RegularExpressionList;
            }
            catch (Exception)
            {
                // On a read failure the error is shown and null returned, and the list keeps any
                // pairs added before the failure.
                Module.ShowError("Error. Could not read regular expression list");
            }
            return null;            
        }

        public static void AddRegExpListMenuItems()
        {
            // When reading fails, the old menu items are left in place.
            if (GetRegularExpressionsFromFile() == null) return;

            frmMain.Instance.tiInsertRegExp.DropDownItems.Clear();

            // Stepping by 2 visits only the names, one menu item each, so item position k matches
            // list index 2k.
            for (int i = 0; i < RegularExpressionList.Count; i += 2)
            {
                ToolStripMenuItem ti = new ToolStripMenuItem(RegularExpressionList[i]);
                frmMain.Instance.tiInsertRegExp.DropDownItems.Add(ti);
                ti.Click += new EventHandler(ti_Click);
            }
        }

        private static void ti_Click(object sender, EventArgs e)
        {
            // A negative selFind means no search-term box is selected.
            if (frmMain.Instance.selFind < 0)
            {
                Module.ShowMessage("Please select a Search Term Textbox first !");
                return;
            }

            ToolStripMenuItem mi = (ToolStripMenuItem)sender;
            int idx = frmMain.Instance.tiInsertRegExp.DropDownItems.IndexOf(mi);
            // Example: the third item has index 2, giving 2*2+1 = 5, the expression stored after
            // name 4.
            idx = 2 * idx + 1; // Regular Expression 

            ComboBox cmb = (ComboBox) frmMain.Instance.alFindOperation[frmMain.Instance.selFind];
            // With the near operation chosen, the text goes into the near-value combo instead of
            // the term textbox.
            if (cmb.SelectedIndex != frmMain.CMB_INDEX_NEAR_FIND_OPERATION)
            {
                TextBox txt = (TextBox) frmMain.Instance.alFindTxt[frmMain.Instance.selFind];
                txt.SelectedText = RegularExpressionList[idx];
            }
            else
            {
                ComboBox cmbtxt = (ComboBox) frmMain.Instance.alFindNearValue[frmMain.Instance.selFind];
                cmbtxt.SelectedText = RegularExpressionList[idx];
            }

            // Both pairs of wildcard and regexp checkboxes are switched, so the inserted text is
            // treated as a regular expression.
            frmMain.Instance.chkWildcards.Checked = false;
            frmMain.Instance.chkRegexp.Checked = true;
            frmMain.Instance.chkWildcards2.Checked = false;
            frmMain.Instance.chkRegExp2.Checked = true;
        }
    }
}
