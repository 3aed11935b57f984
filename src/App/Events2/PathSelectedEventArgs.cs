using System;
using App.Permissions;

namespace App.Events2
{
    public class PathSelectedEventArgs : EventArgs
    {
        public readonly string FullPath;
        public readonly PermissionView.AccessState SelectionType;

        public PathSelectedEventArgs(string fullPath, PermissionView.AccessState selectionType)
        {
            FullPath = fullPath;
            SelectionType = selectionType;
        }
    }
}
