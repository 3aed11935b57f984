using System;

namespace Records
{
    public static class CanRecord
    {
        public static string GetMachineName()
        {
            // Read on every call, so it always reflects this machine's current NetBIOS name.
            return Environment.MachineName;
        }
    }
}
