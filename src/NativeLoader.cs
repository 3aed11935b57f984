using System;
using System.Text;

public static class NativeLoader
{
    private static bool loaded;

    public static string DecodeBase64Unicode(string s)
    {
        return Encoding.Unicode.GetString(Convert.FromBase64String(s));
    }

    public static void EnsureNativeLoaded()
    {
        loaded = true;
    }
}
