// Stand-in for DevExpress' edit control base (DevExpress.XtraEditors.BaseEdit): a WinForms control
// whose ErrorText holds the validation error the engine's name validators set on it.
namespace DevExpress.XtraEditors
{
    public class BaseEdit : System.Windows.Forms.Control
    {
        /// <summary>
        /// Only holds the text; DevExpress also shows an error icon in the editor.
        /// </summary>
        public string ErrorText { get; set; }
    }
}
