/*
 * Typed ArrayList; its indexer casts each stored item to SearchCriteria on read.
 */
using System.Collections;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
	public class SearchCriteriaArrayList : System.Collections.ArrayList
	{
		public SearchCriteria this[int k]
		{
			get
			{
				return (SearchCriteria)base[k];
			}
			set
			{
				base[k] = value;
			}
		}
	}
}
