// Stand-in: this stands in for the routine that reveals the program's hidden strings. It reveals none and
// returns one fixed placeholder word for every input.
using System;

public static class NativeLoader
{
    private static bool loaded;

    public static string DecodeBase64Unicode(string s)
    {
        return "PLACEHOLDER";
    }

    public static void EnsureNativeLoaded()
    {
        loaded = true;
    }
}
