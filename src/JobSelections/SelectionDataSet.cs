/*
 * Declares the handler signature shared by the selection table's four row change and delete
 * events.
 */
using System.Windows.Forms;

namespace JobSelections {
    partial class SelectionDataSet {
        /// <summary>
        /// Handlers receive the table as sender and the affected row with its change action.
        /// </summary>
        public delegate void SelectionRowChangeEventHandler(object sender, SelectionRowChangeEvent e);
    }
}
