namespace MultipleSearchReplace
{
    /// <summary>
    /// Item for a combo box. An item built without an image index gets -1.
    /// </summary>
    internal class ComboBoxExItem
    {
        private string _text;
        private int _imageIndex;
        public string Text { get { return _text; } set { _text = value; } }
        public int ImageIndex { get { return _imageIndex; } set { _imageIndex = value; } }

        public ComboBoxExItem() : this("") { }
        public ComboBoxExItem(string text) : this(text, -1) { }

        public ComboBoxExItem(string text, int imageIndex)
        {
            _text = text;
            _imageIndex = imageIndex;
        }

        /// <summary>
        /// List controls display an item's ToString result, so this text is what the box shows.
        /// </summary>
        public override string ToString()
        {
            return _text;
        }

    }
}
