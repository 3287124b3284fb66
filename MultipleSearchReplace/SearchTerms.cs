/*
 * Holds the query parts of a search. SearchTerms is an ArrayList with a typed indexer over
 * SearchTerm records. SearchFilePatterns wraps a private ArrayList, so only SearchFilePattern
 * items can be added through its Add, Clear, Count and indexer. Int fields such as operation and
 * near_type start at -1 until set.
 */
using System.Collections;
using System.Windows.Forms;

namespace MultipleSearchReplace
{
	public class SearchTerm
	{
		public string value = "";
		public int operation = -1;

		public string near_value = "";
		public int near_type = -1;
		public int near_val = -1;
		
		public string betweenBefore = "";
		public string betweenAfter = "";
		public bool betweenSelectBeforeAfter = false;

		public SearchTerm()
		{
		}
	}
	
	public class SearchTerms : System.Collections.ArrayList
	{
		public SearchTerms()
		{
		}

		// Declare the Item property.
		public SearchTerm this[int index]
		{
			get
			{
				return (SearchTerm) base[index];
			}
			set 
			{
				base[index] = value;
			}
		}
	}
	
	public class SearchFilePattern
	{
		public string value = "";
		public int operation = -1;
		
		public SearchFilePattern()
		{
		}
	}
	
	/// <summary>
	/// Unlike SearchTerms it does not inherit ArrayList, so callers cannot add other object types,
	/// and it has no GetEnumerator for foreach.
	/// </summary>
	public class SearchFilePatterns
	{
		private ArrayList alSearchFilePatterns = new ArrayList();
		
		public SearchFilePatterns()
		{
		}

		public SearchFilePattern this[int index]
		{
			get 
			{
				return (SearchFilePattern)alSearchFilePatterns[index];
			}
			set 
			{
				alSearchFilePatterns[index] = value;
			}
		}

		public void Add(SearchFilePattern st)
		{
			alSearchFilePatterns.Add(st);
		}

		public void Clear()
		{
			alSearchFilePatterns.Clear();
		}

		public int Count
		{
			get 
			{ 
				return alSearchFilePatterns.Count;
			}
		}
	}
}
