namespace MultipleSearchReplace
{
    /// <summary>
    /// Replace actions as the values of the action combo, the same numbers ReplaceHelper and
    /// FileRenameHelper test.
    /// </summary>
    class SearchRelated
    {
        public const int ReplaceReplace = 1;
        public const int ReplaceBefore = 2;
        public const int ReplaceAfter = 3;
        /// <summary>Removes the match.</summary>
        public const int ReplaceClear = 4;
        /// <summary>Deletes the line holding the match.</summary>
        public const int ReplaceDelete = 5;
        /// <summary>Overwrites the match with as many blanks.</summary>
        public const int ReplaceClearWithBlankChar = 6;
        /// <summary>Replace with find/replace pairs or a replace list.</summary>
        public const int ReplaceGroups = 7;
        public const int ReplaceBetweenValues = 8;
        public const int ReplaceMatchGroup = 9;
    }
}
