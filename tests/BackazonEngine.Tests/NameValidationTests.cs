namespace BackazonEngine.Tests
{
    using System.ComponentModel;
    using App.Validation3;
    using DevExpress.XtraEditors;
    using Validation;
    using Xunit;

    public class NameValidationTests
    {
        [Fact]
        public void ValidateName_GivesTheMessageOfEachBrokenRule()
        {
            Assert.Equal("", NameValidator.ValidateName(""));
            Assert.Equal("Must contain at least three characters", NameValidator.ValidateName("ab"));
            Assert.Equal("Must contain less than 63 characters", NameValidator.ValidateName(new string('a', 64)));
            Assert.Equal("Must begin with a lowercase letter (a-z)", NameValidator.ValidateName("Abc"));
            Assert.Equal("Must end with a lowercase letter (a-z) or number (0-9)", NameValidator.ValidateName("abc-"));
            Assert.Equal("Dash cannot be next to a period", NameValidator.ValidateName("ab.-c"));
            Assert.Equal("Dash cannot be next to a period", NameValidator.ValidateName("ab-.c"));
            Assert.Equal("", NameValidator.ValidateName("ab_c"));
            Assert.Null(NameValidator.ValidateName("my-bucket.2"));
            Assert.Null(NameValidator.ValidateName(new string('a', 63)));
        }

        [Fact]
        public void ValidateText_GivesTheMessageOfEachBrokenRule()
        {
            Assert.Equal("", ValidationHelpers.ValidateText(""));
            Assert.Equal("Must contain less than 255 characters", ValidationHelpers.ValidateText(new string('a', 256)));
            Assert.Equal("Must begin with a letter (a-z or A-Z)", ValidationHelpers.ValidateText("1abc"));
            Assert.Equal("", ValidationHelpers.ValidateText("\u00e9abc"));
            Assert.Null(ValidationHelpers.ValidateText("Backup 1"));
            Assert.Null(ValidationHelpers.ValidateText("b" + new string('1', 254)));
        }

        [Fact]
        public void EditHandlers_SetErrorTextAndCancelFocusLossForABadName()
        {
            using (BaseEdit edit = new BaseEdit())
            {
                edit.Text = "ab";
                CancelEventArgs e = new CancelEventArgs();
                NameValidator.ValidateEditText(edit, e);
                Assert.Equal("Must contain at least three characters", edit.ErrorText);
                Assert.True(e.Cancel);
                edit.Text = "abc";
                e = new CancelEventArgs();
                NameValidator.ValidateEditText(edit, e);
                Assert.Null(edit.ErrorText);
                Assert.False(e.Cancel);

                edit.Text = "1abc";
                e = new CancelEventArgs();
                ValidationHelpers.ValidateEditor(edit, e);
                Assert.Equal("Must begin with a letter (a-z or A-Z)", edit.ErrorText);
                Assert.True(e.Cancel);
                edit.Text = "Abc";
                e = new CancelEventArgs();
                ValidationHelpers.ValidateEditor(edit, e);
                Assert.Null(edit.ErrorText);
                Assert.False(e.Cancel);
            }
        }
    }
}
