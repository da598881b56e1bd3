using System;
using System.Collections;
using System.Windows.Forms;

namespace torneTec.SignalEditor.ViewLibrary
{
  /// <summary>
  /// Implements the IComparer interface for sorting a ListView.
  /// If the columns were sorted the methods uses an extra column index.
  /// </summary>
  internal class ListViewItemComparer : IComparer
  {
    private int col;
    private SortOrder order;
    public ListViewItemComparer()
    {
      col = 0;
      order = SortOrder.Ascending;
    }
    public ListViewItemComparer(int column, SortOrder order)
    {
      col = column;
      this.order = order;
    }
    /// <summary>
    /// Compares the text of column col. A column index past the SubItems of either item throws.
    /// </summary>
    public int Compare(Object x, Object y)
    {
      //default result of comparison
      int returnVal = -1;
      //compare two selected list view item
      returnVal = String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
      //check the order and direction of list view sorting and return accordingly 
      if (order == SortOrder.Descending)
      {
        // Negating the ascending result reverses the order for descending sorts. Any other order
        // value, including None, sorts ascending.
        returnVal *= -1;
      }
      //return the comparison result
      return returnVal;
    }
  }
}
