/*
 * Builds an editor window that is layout only: the constructor's single InitializeComponent call
 * creates a label, a rich text box and a toolbar, and no event handler is attached to any of them
 * here.
 */
namespace MultipleSearchReplace
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Editor window with a rich text box under a toolbar of file and clipboard buttons. The
    /// buttons show only their images. Text, placement and icons come from the form's resources.
    /// </summary>
    public class frmEditor : CustomForm
    {
        private Label label1;
        private RichTextBox rtbText;
        private ToolStrip toolStrip1;
        private ToolStripButton tbDelete;
        private ToolStripButton newToolStripButton;
        private ToolStripButton openToolStripButton;
        private ToolStripButton saveToolStripButton;
        private ToolStripButton tbSaveAs;
        private ToolStripSeparator toolStripSeparator;
        private ToolStripButton cutToolStripButton;
        private ToolStripButton copyToolStripButton;
        private ToolStripButton pasteToolStripButton;
        private ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// InitializeComponent never assigns this container, so it stays null and the check in
        /// Dispose skips it.
        /// </summary>
        private IContainer components = null;

        public frmEditor()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Releases the designer's component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while properties are set and resumed once at the end, so the toolbar
        /// and form lay out a single time.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmEditor));
            this.label1 = new Label();
            this.rtbText = new RichTextBox();
            this.toolStrip1 = new ToolStrip();
            this.newToolStripButton = new ToolStripButton();
            this.openToolStripButton = new ToolStripButton();
            this.saveToolStripButton = new ToolStripButton();
            this.tbSaveAs = new ToolStripButton();
            this.toolStripSeparator = new ToolStripSeparator();
            this.cutToolStripButton = new ToolStripButton();
            this.copyToolStripButton = new ToolStripButton();
            this.pasteToolStripButton = new ToolStripButton();
            this.tbDelete = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStrip1.SuspendLayout();
            base.SuspendLayout();
            this.label1.BackColor = Color.FromArgb(0xc0, 0xc0, 0xff);
            this.label1.BorderStyle = BorderStyle.Fixed3D;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.rtbText, "rtbText");
            this.rtbText.Name = "rtbText";
            this.rtbText.Text = "";
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.newToolStripButton, this.openToolStripButton, this.saveToolStripButton, this.tbSaveAs, this.toolStripSeparator, this.cutToolStripButton, this.copyToolStripButton, this.pasteToolStripButton, this.tbDelete, this.toolStripSeparator1 });
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.newToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.newToolStripButton, "newToolStripButton");
            this.newToolStripButton.Name = "newToolStripButton";
            this.openToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.openToolStripButton, "openToolStripButton");
            this.openToolStripButton.Name = "openToolStripButton";
            this.saveToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.saveToolStripButton, "saveToolStripButton");
            this.saveToolStripButton.Name = "saveToolStripButton";
            this.tbSaveAs.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tbSaveAs, "tbSaveAs");
            this.tbSaveAs.Name = "tbSaveAs";
            this.toolStripSeparator.Name = "toolStripSeparator";
            resources.ApplyResources(this.toolStripSeparator, "toolStripSeparator");
            this.cutToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.cutToolStripButton, "cutToolStripButton");
            this.cutToolStripButton.Name = "cutToolStripButton";
            this.copyToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.copyToolStripButton, "copyToolStripButton");
            this.copyToolStripButton.Name = "copyToolStripButton";
            this.pasteToolStripButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.pasteToolStripButton, "pasteToolStripButton");
            this.pasteToolStripButton.Name = "pasteToolStripButton";
            this.tbDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.tbDelete, "tbDelete");
            this.tbDelete.Name = "tbDelete";
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.rtbText);
            this.Controls.Add(this.label1);
            this.Name = "frmEditor";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
