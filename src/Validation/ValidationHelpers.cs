/*
 * Validates editor text for DevExpress controls. ValidateEditor writes ValidateText's result into
 * the control's error text and cancels the validating event when that text is non-empty;
 * ValidateText checks length, the first character and the base class's IsValid, which is given the
 * pattern from InternalRegexPattern.
 */
namespace Validation
{
	using System;
	using System.ComponentModel;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;

	public class ValidationHelpers : DA.Common.RegexHelpers<ValidationHelpers>
	{
		public ValidationHelpers()
		{
		}

		protected override string InternalRegexPattern
		{
			get
			{
				return NativeLoader.DecodeBase64Unicode("pvPygeKuDbCnBjiVatrqmgBoI+Rsg8NIrl/hH0Mdl9TokTQ==");
			}
		}

		/// <summary>
		/// The sender must be a BaseEdit; e.Cancel becomes true only when ValidateText returned a
		/// non-empty message.
		/// </summary>
		public static void ValidateEditor(object sender, CancelEventArgs e)
		{
			BaseEdit ctrl = sender as BaseEdit;
			ctrl.ErrorText = ValidationHelpers.ValidateText(ctrl.Text);
			e.Cancel = ctrl.ErrorText != null && ctrl.ErrorText.Length > 0;
		}

		/// <summary>
		/// Null means the text passes; an empty string is returned for empty input and when IsValid
		/// fails, and ValidateEditor treats both the same as null. A message is returned for text
		/// over 255 characters or text not starting with a letter; for example, a 300-character
		/// value gets the length message before its first character is checked.
		/// </summary>
		public static string ValidateText(string val)
		{
			if (val == null || val.Length == 0)
			{
				return string.Empty;
			}
			else if (val.Length > 255)
			{
				return NativeLoader.DecodeBase64Unicode("TQB1AHMAdAAgAGMAbwBuAHQAYQBpAG4AIABsAGUAcwBzACAAdABoAGEAbgAgADIANQA1ACAAYwBoAGEAcgBhAGMAdABlAHIAcwA=");
			}
			else if (!Char.IsLetter(val[0]))
			{
				return NativeLoader.DecodeBase64Unicode("TQB1AHMAdAAgAGIAZQBnAGkAbgAgAHcAaQB0AGgAIABhACAAbABlAHQAdABlAHIAIAAoAGEALQB6ACAAbwByACAAQQAtAFoAKQA=");
			}
            else if (!ValidationHelpers.IsValid(val))
			{
				return string.Empty;
			}
			return null;
		}
	}
}
