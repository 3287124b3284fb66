/*
 * Starts frmMain as a single-instance application; each later launch forwards its command-line
 * arguments to the running window as include paths.
 */
using System.Windows.Forms;

using Microsoft.VisualBasic.ApplicationServices;

namespace MultipleSearchReplace
{
    public class SingleInstanceApp : WindowsFormsApplicationBase
    {
        public SingleInstanceApp()
        {
            this.IsSingleInstance = true;
            this.EnableVisualStyles = true;
            this.StartupNextInstance += new StartupNextInstanceEventHandler(SingleInstanceApp_StartupNextInstance);
        }    
        protected override void OnCreateMainForm()
        {
            this.MainForm = new frmMain();
        }
        private void SingleInstanceApp_StartupNextInstance(object sender, StartupNextInstanceEventArgs e)
        {
            for (int i = 0; i < e.CommandLine.Count; i++)
            {
                // A second launch can arrive before the main form exists, so messages are pumped
                // until frmMain.Instance is set.
                while ((frmMain.Instance == null))
                {
                    Application.DoEvents();
                }
                frmMain.Instance.lstIncludePaths.Items.Add(e.CommandLine[i].ToString());
            }
        }
    }
}
