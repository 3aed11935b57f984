/*
 * A disposable, deletable item in a project tree with a key, a name, its owning crate and can, a
 * settable parent container and a Create operation.
 */
namespace Projects
{
    using System;
    using Containers2;
    using Deletion;
    using Disposal;
    using Storage.Caching;
    using Keys;
    using Storage;

    public interface IProjectItem : IDisposeState, IDisposable, IDeletable
    {
        ObjectKey ItemKey { get; }
        string Name { get; }
        Crate2 ParentCrate { get; }
        StorageCan ParentCan { get; }
        IContainer2 Parent { get; }
        void SetParent(IContainer2 parent);
        void Create();
    }
}
