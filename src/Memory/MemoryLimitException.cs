/*
 * Exception whose message comes from a format string, with the requested amount as argument 0 and
 * the total memory as argument 1, the opposite of the constructor's parameter order.
 */
namespace Memory
{
	public class MemoryLimitException : System.ApplicationException 
	{
	    public MemoryLimitException (int totalMemory, int amtRequested) : base(string.Format(
		   NativeLoader.DecodeBase64Unicode("UgBlAHEAdQBlAHMAdAAgAGYAbwByACAAewAwAH0AIABiAHkAdABlAHMAIABjAGEAbgAgAG4AZQB2AGUAcgAgAGIAZQAgAGYAaQBsAGwAZQBkACAAYgBlAGMAYQB1AHMAZQAgAG8AbgBsAHkAIAB7ADEAfQAgAGIAeQB0AGUAcwAgAGEAcgBlACAAYQB2AGEAaQBsAGEAYgBsAGUA"),
		   amtRequested, totalMemory))
	    {
		    
	    }
    }
}
