namespace MultipleSearchReplace
{
    /// <summary>
    /// Values of the search combos, as their item indexes.
    /// </summary>
    class SearchHelper
    {
        /// <summary>
        /// Bound of a count, line, index or page filter. Index 0 is the empty item: no bound.
        /// </summary>
        public enum eCountType { EQUAL = 1, AT_LEAST = 2, AT_MOST = 3 }

        /// <summary>
        /// Operation of a search term, in the order of the command line's /operator values. Index
        /// 0 is the first row's operation of a new pair and the include operation of /file_mask.
        /// </summary>
        public enum eSearchOperation { CONTAINS = 0, MUST_CONTAIN = 1, MUST_NOT_CONTAIN = 2, OR = 3, NEAR = 4 }

        /// <summary>
        /// Unit of a NEAR term's distance.
        /// </summary>
        public enum eNearType { CHARS = 0, WORDS = 1, LINES = 2 }
    }
}
