using System.Windows.Forms;

namespace JobSelections {
    partial class SelectionDataSet {
    }
}
