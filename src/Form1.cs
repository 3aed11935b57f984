using System.Windows.Forms;

namespace JobSelections {
    partial class SelectionDataSet {
        public delegate void ri(object sender, SelectionRowChangeEvent e);
    }
}
