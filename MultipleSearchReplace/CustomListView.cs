/*
 * ListView subclass that only creates a components container when constructed and disposes of it
 * with the control; it adds no other behavior.
 */
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    public class CustomListView : ListView
    {
        private System.ComponentModel.IContainer components = null;

        public CustomListView()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
