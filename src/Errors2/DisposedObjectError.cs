/*
 * An application exception with a fixed message, produced by passing an encoded string through
 * NativeLoader.DecodeBase64Unicode on each construction.
 */
namespace Errors2
{
    using Exceptions;

    public class DisposedObjectError : AppException
    {
        public DisposedObjectError() :
            base(NativeLoader.DecodeBase64Unicode("QwBhAG4AbgBvAHQAIAB1AHMAZQAgAGEAbgAgAGEAcABwAGwAaQBjAGEAdABpAG8AbgAgAG8AYgBqAGUAYwB0ACAAYQBmAHQAZQByACAAaQB0ACAAaABhAHMAIABiAGUAZQBuACAAZABpAHMAcABvAHMAZQBkAA=="))
        {
        }
    }
}
