/*
 * An application exception type whose only constructor hands the base class a fixed message
 * decoded from embedded Base64 Unicode text.
 */
namespace Engine.Connection
{
    public class EngineConnectionException : Exceptions.AppException
    {
        public EngineConnectionException() : base(NativeLoader.DecodeBase64Unicode("VQBuAGEAYgBsAGUAIAB0AG8AIABjAG8AbgBuAGUAYwB0ACAAdABvACAAdABoAGUAIABCAGEAYwBrAGEAegBvAG4AIABFAG4AZwBpAG4AZQAuACAAIABNAGEAawBlACAAcwB1AHIAZQAgAHQAaABlACAAQgBhAGMAawBhAHoAbwBuACAARQBuAGcAaQBuAGUAIABzAGUAcgB2AGkAYwBlACAAaQBzACAAcwB0AGEAcgB0AGUAZAAuAA=="))
        {
        }
    }
}
