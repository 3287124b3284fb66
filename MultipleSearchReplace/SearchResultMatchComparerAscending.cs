/*
 * Sorts SearchResultMatch items smallest value first through the non-generic IComparer.
 */
using System;
using System.Collections;

namespace MultipleSearchReplace
{
	public class SearchResultMatchComparerAscending : IComparer
	{
		int IComparer.Compare(Object x, Object y)
		{
			// Objects of any other type throw on cast.
			SearchResultMatch mx = (SearchResultMatch)x;
			SearchResultMatch my = (SearchResultMatch)y;

			return (mx.value.CompareTo(my.value));
		}
	}
}
