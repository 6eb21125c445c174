using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HouseClient.WebInfoExtracter.UI
{
	/// <summary>
	/// Implements the manual sorting of items by columns. 
	/// Modified from the .NET framework sample
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// Column type
		/// </summary>
		public enum ColumnType
		{
			/// <summary>
			/// String column
			/// </summary>
			String = 0,
			/// <summary>
			/// Integer column
			/// </summary>
			Integer = 1,
		}

		private delegate int ListViewComparerHanlder<T1, T2, T3>(T1 p1, T2 p2, T3 p3);

		/// <summary>
		/// One comparer per column type, shared by all sorter instances.
		/// </summary>
		private static Dictionary<ColumnType, ListViewComparerHanlder<string, string, bool>> compareDelegates;
		private int columnToSort;
        private List<ColumnType> colTypes;
		private SortOrder sortOrder;
		private bool isStringCompareIgnoreCase;

		private ListViewColumnSorter()
		{
            colTypes = new List<ColumnType>();
            isStringCompareIgnoreCase = true;
		}
		static ListViewColumnSorter()
		{
            compareDelegates = new Dictionary<ColumnType, ListViewComparerHanlder<string, string, bool>>();
			compareDelegates[ColumnType.Integer] = new ListViewComparerHanlder<string, string, bool>(IntegerCompare);
			compareDelegates[ColumnType.String] = new ListViewComparerHanlder<string, string, bool>(StringCompare);
		}

		/// <summary>
		/// Attaches the sorter to the list view and sets the column types.
		/// The basic sort column is the first column.
		/// </summary>
		public ListViewColumnSorter(ListView lvi, params ColumnType[] types) : this()
		{
            if (types != null)
            {
                for (int i = 0; i < types.Length; i++)
                {
                    colTypes.Add(types[i]);
                }
            }

			// Until a column is clicked, sortOrder is None and Compare returns 0 for every pair.
			lvi.ListViewItemSorter = this;
			lvi.ColumnClick += new ColumnClickEventHandler(lvi_ColumnClick);
		}

		private void lvi_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			var lvi = sender as ListView;

			// Clicking the same column again toggles the direction. Clicking a different column
			// starts ascending.
			SetSortColIndex(e.Column, true);

			lvi.Sort();
		}

		/// <summary>
		/// ascending --> descending<br/>
		/// descending --> ascending<br/>
		/// none --> ascending<br/>
		/// </summary>
		private void NormallyChangeOrderOfSort()
		{
			switch (sortOrder)
			{
				case SortOrder.None:
					sortOrder = SortOrder.Ascending;
					break;
				case SortOrder.Ascending:
					sortOrder = SortOrder.Descending;
					break;
				case SortOrder.Descending:
					sortOrder = SortOrder.Ascending;
					break;
			}
		}

        public void SetColType(int colIndex, ColumnType type)
        {
            if (colIndex >= this.colTypes.Count || colIndex < 0)
                throw new ArgumentException("Invalid column : " + colIndex);

            this.colTypes[colIndex] = type;
        }

        public void AddColType(ColumnType colType)
        {
            this.colTypes.Add(colType);
        }

        public void RemoveColType(int colIndex)
        {
            this.colTypes.RemoveAt(colIndex);
        }

		/// <summary>
		/// Clear the sort column and the order.
		/// </summary>
		public void ClearOrder()
		{
			sortOrder = SortOrder.None;
			columnToSort = 0;
		}

		/// <summary>
		/// Set the sort column and the order.
		/// </summary>
		public void SetSortColIndex(int colIndex, bool simulateClickToChangeSortOrder)
		{
			if (colIndex < 0 || colIndex >= colTypes.Count)
				throw new ArgumentException("Invalid column : " + colIndex);

			if (simulateClickToChangeSortOrder)
			{
				//  Remember the col to sort
				if (colIndex == columnToSort)
					NormallyChangeOrderOfSort();
				else
                    sortOrder = SortOrder.Ascending;
			}

			columnToSort = colIndex;
		}

		public bool IsStringCompareIgnoreCase
		{
			get { return isStringCompareIgnoreCase; }
			set { isStringCompareIgnoreCase = value; }
		}
		public SortOrder SortOrder
		{
			get { return sortOrder; }
			set { sortOrder = value; }
		}

		#region IComparer Members
		public int Compare(object x, object y)
		{
			if (sortOrder == SortOrder.None) return 0;

			int compareResult = DoComparer((ListViewItem)x, (ListViewItem)y);
			if (sortOrder == SortOrder.Ascending)
				return compareResult;
			else
				return -compareResult;
		}
		private int DoComparer(ListViewItem listviewX, ListViewItem listviewY)
		{
			string xValue = null, yValue = null;
			// An item with fewer subitems than the sort column compares as null. colTypes needs an
			// entry for columnToSort, or the indexer throws.
			if (columnToSort < listviewX.SubItems.Count)
				xValue = listviewX.SubItems[columnToSort].Text;
			if (columnToSort < listviewY.SubItems.Count)
				yValue = listviewY.SubItems[columnToSort].Text;

            ColumnType type = colTypes[columnToSort];
			var compareDelegate = compareDelegates[type];
			return compareDelegate(xValue, yValue, isStringCompareIgnoreCase);
		}

		private static int StringCompare(string x, string y, bool ignoreCase)
		{
			// string.Compare sorts null before any string.
			return string.Compare(x, y, ignoreCase);
		}
		/// <summary>
		/// Ascending order puts empty or null first, then integers by value, then unparsable text
		/// ordered as strings. For example, "abc", "10", "", "9" sorts to "", "9", "10", "abc".
		/// </summary>
		private static int IntegerCompare(string x, string y, bool ignoreCase)
		{
			if (string.IsNullOrEmpty(x))
			{
				if (string.IsNullOrEmpty(y))
					return 0;
				else
					return -1;
			}
			else if (string.IsNullOrEmpty(y))
				return 1;

			int valueX = -1, valueY = -1;
			bool parseX = int.TryParse(x, out valueX);
			bool parseY = int.TryParse(y, out valueY);
			if (!parseX)
			{
				if (!parseY)
					return string.Compare(x, y, ignoreCase);
				else
					return 1;
			}
			else if (!parseY)
				return -1;
			else
				return valueX.CompareTo(valueY);
		}
		#endregion
	}
}
