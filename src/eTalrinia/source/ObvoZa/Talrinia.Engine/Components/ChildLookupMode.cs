namespace Lookup
{
    public enum ChildLookupMode
    {
        Lookup0 = 0,
        Lookup1 = 1,
        Lookup2 = 2,
        Lookup3 = 3
    }
}
