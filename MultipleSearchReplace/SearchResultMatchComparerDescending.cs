/*
 * Sorts SearchResultMatch items largest value first through the non-generic IComparer.
 */
using System;
using System.Collections;

namespace MultipleSearchReplace
{
	public class SearchResultMatchComparerDescending : IComparer
	{
		int IComparer.Compare(Object x, Object y)
		{
			SearchResultMatch sx = (SearchResultMatch)x;
			SearchResultMatch sy = (SearchResultMatch)y;

			// Swapping the operands reverses the ascending order.
			return (sy.value.CompareTo(sx.value));
		}
	}
}
