/*
 * An internal host that holds job specs and resolves job runners from a context.
 */
namespace Jobs4
{
    using Jobs;
    using Execution;

    internal interface IJobHost
    {
        Talrinia.Shared.IJobSpecs JobSpecs { get; }
        void Reinitialize();
        IJobRunner ResolveJob(JobContext context);
    }
}
