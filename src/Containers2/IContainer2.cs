/*
 * A disposable, deletable project item that holds children: it lists them, filters them by name
 * and lookup mode, finds or creates them, and adds new ones.
 */
namespace Containers2
{
    using System;
    using Deletion;
    using Disposal;
    using Lookup;
    using Projects;

    public interface IContainer2 : IDisposeState, IDisposable, IDeletable, IProjectItem
    {
        IProjectItem[] GetChildren();
        IProjectItem[] GetChildren(string name);
        IProjectItem[] GetChildren(string name, ChildLookupMode mode);
        IProjectItem[] GetChildrenOrCreate(string name, ChildLookupMode mode);
        void AddChild(IProjectItem child);
    }
}
