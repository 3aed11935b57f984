/*
 * A collection of jobs that reports changes and returns job specs by id or all together.
 */
namespace Collections
{
    using System;

    public interface IJobCollection
    {
        event EventHandler Changed;
        int Count { get; }
        Talrinia.Shared.IJobSpecs GetJobSpecs(Guid jobId);
        Talrinia.Shared.IJobSpecs GetAllJobSpecs();
    }
}
