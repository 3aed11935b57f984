/*
 * A startable, stoppable task that reports whether it was cancelled.
 */
namespace Tasks
{
    using Cancellation;

    public interface ITask : ICancellable
    {
        void Start();
        void Stop();
    }
}
