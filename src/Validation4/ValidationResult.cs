/*
 * The immutable result of a validation: a pass flag and an error message.
 */
namespace Validation4
{
    public class ValidationResult
    {
        public readonly bool IsValid;
        public readonly string ErrorMessage;

        public ValidationResult
            (bool isValid, string errorMessage)
        {
            this.IsValid = isValid;
            this.ErrorMessage = errorMessage;
        }
    }
}
