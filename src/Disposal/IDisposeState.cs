/*
 * A disposable object that reports its disposed state and raises Disposed.
 */
namespace Disposal
{
    using System;

    public interface IDisposeState : IDisposable
    {
        bool IsDisposed { get; }
        event EventHandler Disposed;
    }
}
