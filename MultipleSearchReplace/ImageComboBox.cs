using System;
using System.Drawing;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
    /// <summary>
    /// Draws each item's image from ImageList with its text beside it. Items that are not
    /// ComboBoxExItem, and the edit portion, are drawn as plain text.
    /// </summary>
    internal class ImageComboBox : ComboBox
    {
        private ImageList imageList;

        public ImageList ImageList
        {
            get
            {
                return this.imageList;
            }
            set
            {
                this.imageList = value;
            }
        }

        public ImageComboBox()
        {
            // OwnerDrawFixed makes every item go through OnDrawItem. DropDownList stops the user
            // from typing text that matches no item.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DropDownStyle = ComboBoxStyle.DropDownList;
        }

        protected override void OnDrawItem(DrawItemEventArgs ea)
        {
            ea.DrawBackground();
            ea.DrawFocusRectangle();
            // ImageList must be assigned before the first item is drawn, because this line sits
            // outside the try block.
            Size imageSize = this.imageList.ImageSize;
            Rectangle bounds = ea.Bounds;
            SolidBrush brush = new SolidBrush(ea.ForeColor);
            try
            {
                // ea.Index is -1 when no item is selected, so the lookup or the cast throws and
                // the catch draws plain text.
                ComboBoxExItem comboBoxExItem = (ComboBoxExItem)this.Items[ea.Index];
                if (comboBoxExItem.ImageIndex != -1)
                {
                    this.imageList.Draw(ea.Graphics, bounds.Left, bounds.Top, comboBoxExItem.ImageIndex);
                    // The text starts one image width to the right. For example, with 16-pixel
                    // images the text begins at bounds.Left + 16.
                    ea.Graphics.DrawString(comboBoxExItem.Text, ea.Font, brush, bounds.Left + imageSize.Width, bounds.Top);
                }
                else
                {
                    ea.Graphics.DrawString(comboBoxExItem.Text, ea.Font, brush, bounds.Left, bounds.Top);
                }
            }
            catch
            {
                if (ea.Index != -1)
                {
                    ea.Graphics.DrawString(this.Items[ea.Index].ToString(), ea.Font, brush, bounds.Left, bounds.Top);
                }
                else
                {
                    ea.Graphics.DrawString(this.Text, ea.Font, brush, bounds.Left, bounds.Top);
                }
            }
            brush.Dispose();
            base.OnDrawItem(ea);
        }
    }
}
