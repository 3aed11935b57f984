/*
 * How child items are looked up: by drive letter, drive root, folder or data block.
 */
namespace Lookup
{
    public enum ChildLookupMode
    {
        DriveLetter = 0,
        DriveRoot = 1,
        Folder = 2,
        DataBlock = 3
    }
}
