/*
 * A disposable object that can be deleted and signals its deletion by event.
 */
namespace Deletion
{
    using System;
    using Disposal;

    public interface IDeletable : IDisposeState, IDisposable
    {
        void Delete();
        event EventHandler Deleted;
    }
}
