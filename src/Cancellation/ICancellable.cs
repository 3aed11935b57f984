/*
 * Exposes whether an operation has been cancelled.
 */
namespace Cancellation
{
    public interface ICancellable
    {
        bool IsCancelled { get; }
    }
}
