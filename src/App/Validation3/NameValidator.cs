namespace App.Validation3 {
    using DevExpress.XtraEditors;
    using System;
    using System.ComponentModel;
    
    
    /// <summary>
    /// Contains extensions to the DevExpress edit controls.
    /// </summary>
    public class NameValidator {
        
        /// <summary>
        /// User name text box edit control call to handle validate event.
        /// </summary>
        /// <param name="sender">The control that invoked the event.</param>
        /// <param name="e">Cancellation data indicating whether focus should be removed from this control or not.</param>
        public static void ValidateEditText(object sender, System.ComponentModel.CancelEventArgs e) {
            DevExpress.XtraEditors.BaseEdit edit = (sender as DevExpress.XtraEditors.BaseEdit);
            edit.ErrorText = ValidateName(edit.Text);
            e.Cancel = ((edit.ErrorText != null) 
                        && (edit.ErrorText.Length > 0));
        }
        
        /// <summary>
        /// Logic that validates that a user name is legitimate according to account 
        /// name criteria.
        /// </summary>
        /// <param name="name">The user name input.</param>
        /// <returns>The error text returned if the input is not valid.</returns>
        public static string ValidateName(string name) {
            if (((name == null) 
                        || (name.Length == 0))) {
                return NativeLoader.DecodeBase64Unicode("");
            }
            if ((name.Length < 3)) {
                return NativeLoader.DecodeBase64Unicode("TQB1AHMAdAAgAGMAbwBuAHQAYQBpAG4AIABhAHQAIABsAGUAYQBzAHQAIAB0AGgAcgBlAGUAIABjAGgAYQByAGEAYwB0AGUAcgBzAA==");
            }
            if ((name.Length > 63)) {
                return NativeLoader.DecodeBase64Unicode("TQB1AHMAdAAgAGMAbwBuAHQAYQBpAG4AIABsAGUAcwBzACAAdABoAGEAbgAgADYAMwAgAGMAaABhAHIAYQBjAHQAZQByAHMA");
            }
            if ((char.IsLower(name[0]) == false)) {
                return NativeLoader.DecodeBase64Unicode("TQB1AHMAdAAgAGIAZQBnAGkAbgAgAHcAaQB0AGgAIABhACAAbABvAHcAZQByAGMAYQBzAGUAIABsAGUAdAB0AGUAcgAgACgAYQAtAHoAKQA=");
            }
            char last = name[(name.Length - 1)];
            if (((char.IsLower(last) == false) 
                        && (char.IsDigit(last) == false))) {
                return NativeLoader.DecodeBase64Unicode("TQB1AHMAdAAgAGUAbgBkACAAdwBpAHQAaAAgAGEAIABsAG8AdwBlAHIAYwBhAHMAZQAgAGwAZQB0AHQAZQByACAAKABhAC0AegApACAAbwByACAAbgB1AG0AYgBlAHIAIAAoADAALQA5ACkA");
            }
            if ((name.Contains(".-") 
                        || name.Contains("-."))) {
                return NativeLoader.DecodeBase64Unicode("RABhAHMAaAAgAGMAYQBuAG4AbwB0ACAAYgBlACAAbgBlAHgAdAAgAHQAbwAgAGEAIABwAGUAcgBpAG8AZAA=");
            }
            if ((ValidationRules.AccountName.IsValid(name) == false)) {
                return NativeLoader.DecodeBase64Unicode("");
            }
            return null;
        }
    }
}
