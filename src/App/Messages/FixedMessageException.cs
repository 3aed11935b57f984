using Exceptions;

namespace App.Messages
{
    public class FixedMessageException : AppException
    {
        public FixedMessageException() : base(
            NativeLoader.DecodeBase64Unicode("SQBuAHYAYQBsAGkAZAAgAEMAYQBuACAASABlAGEAZABlAHIAIABmAG8AdQBuAGQA"))
        {
        }
    }
}
