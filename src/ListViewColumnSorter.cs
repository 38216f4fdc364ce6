/*
 * Orders two list rows by the text of the column SortColumn names, in the direction Order gives;
 * Order None makes every pair compare equal.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace JustInbox
{
	/// <summary>
	/// Sorts the rows of the message list by the text of one column. Columns that hold numbers
	/// are compared as numbers while GlobalData.gSortTypeNumber is set.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		private int ColumnToSort;
		private SortOrder OrderOfSort;
		private CaseInsensitiveComparer ObjectCompare;

		public ListViewColumnSorter()
		{
			ColumnToSort = 0;
			OrderOfSort = SortOrder.None;
			ObjectCompare = new CaseInsensitiveComparer();
		}

		public int Compare(object x, object y)
		{
			if (OrderOfSort == SortOrder.None)
			{
				return 0;
			}
			ListViewItem listviewX = (ListViewItem)x;
			ListViewItem listviewY = (ListViewItem)y;
			string textX = listviewX.SubItems[ColumnToSort].Text;
			string textY = listviewY.SubItems[ColumnToSort].Text;
			int compareResult;
			double numberX, numberY;
			// Both cells must parse for a numeric compare, else both fall back to case-insensitive
			// text, where "10" sorts before "9" though as numbers 9 comes first.
			if (GlobalData.gSortTypeNumber && Double.TryParse(textX, out numberX) && Double.TryParse(textY, out numberY))
			{
				compareResult = numberX.CompareTo(numberY);
			}
			else
			{
				compareResult = ObjectCompare.Compare(textX, textY);
			}
			// Descending flips the sign, so 9 against 10 gives a positive result.
			if (OrderOfSort == SortOrder.Descending)
			{
				return -compareResult;
			}
			return compareResult;
		}

		public int SortColumn
		{
			set { ColumnToSort = value; }
			get { return ColumnToSort; }
		}

		public SortOrder Order
		{
			set { OrderOfSort = value; }
			get { return OrderOfSort; }
		}
	}
}
