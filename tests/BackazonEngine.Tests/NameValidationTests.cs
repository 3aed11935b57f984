namespace BackazonEngine.Tests
{
    using System.ComponentModel;
    using App.Validation3;
    using DevExpress.XtraEditors;
    using Validation;
    using Xunit;

    public class NameValidationTests
    {
        /// <summary>
        /// Sets the text, runs the validating handler and checks that it cancels exactly when it
        /// leaves an error text on the editor.
        /// </summary>
        private static bool Cancels(CancelEventHandler handler, BaseEdit edit, string text)
        {
            edit.Text = text;
            CancelEventArgs e = new CancelEventArgs();
            handler(edit, e);
            Assert.Equal(e.Cancel, !string.IsNullOrEmpty(edit.ErrorText));
            return e.Cancel;
        }

        [Fact]
        public void NameValidatorRefusesEachBrokenRuleAndItsHandlerCancels()
        {
            // Every one of these must be refused: two characters, 64 characters, a capital, a
            // trailing hyphen, a dot next to a hyphen either way, and an underscore.
            foreach (string name in new[] { "ab", new string('a', 64), "Abc", "abc-", "ab.-c", "ab-.c", "ab_c" })
            {
                Assert.NotNull(NameValidator.ValidateName(name));
            }
            Assert.Null(NameValidator.ValidateName("my-bucket.2"));
            // 63 characters pass, while 64 above are refused.
            Assert.Null(NameValidator.ValidateName(new string('a', 63)));
            using (BaseEdit edit = new BaseEdit())
            {
                Assert.True(Cancels(NameValidator.ValidateEditText, edit, "ab"));
                Assert.False(Cancels(NameValidator.ValidateEditText, edit, "abc"));
            }
        }

        [Fact]
        public void ValidationHelpersRefuseLongTextOrAFirstNonLetterAndItsHandlerCancels()
        {
            // Valid text gives an empty string, not null.
            Assert.Equal("", ValidationHelpers.ValidateText(""));
            Assert.NotEmpty(ValidationHelpers.ValidateText(new string('a', 256)));
            Assert.NotEmpty(ValidationHelpers.ValidateText("1abc"));
            using (BaseEdit edit = new BaseEdit())
            {
                Assert.True(Cancels(ValidationHelpers.ValidateEditor, edit, "1abc"));
                Assert.False(Cancels(ValidationHelpers.ValidateEditor, edit, ""));
            }
        }
    }
}
