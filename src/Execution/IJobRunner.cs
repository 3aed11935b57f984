/*
 * An internal contract for one job's runner: it runs or resumes, pauses and cancels the job,
 * exposes state flags and raises status changes.
 */
namespace Execution
{
    using System;

    internal interface IJobRunner : IDisposable
    {
        event EventHandler<JobStatusEventArgs> StatusChanged;
        Talrinia.Shared.IJobSpecs JobSpecs { get; }
        bool IsWorking { get; }
        Guid JobId { get; }
        bool IsRunning { get; }
        bool IsReady { get; }
        void CancelJob();
        void PauseJob();
        void RunJob(bool resume);
    }
}
