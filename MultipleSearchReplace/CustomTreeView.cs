/*
 * TreeView subclass whose setup routine sets full owner drawing and hooks an empty node handler;
 * OnDrawNode only calls the base class.
 */
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    internal class CustomTreeview : TreeView
    {
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.CustomTreeview_DrawNode);
            this.ResumeLayout(false);
        }

        private void CustomTreeview_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
        }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
        }
    }
}
