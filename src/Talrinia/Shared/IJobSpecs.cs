namespace Talrinia.Shared
{
    using System;

    /// <summary>
    /// The id every job's specs expose. BackupJobSpecs loads its file by this id.
    /// </summary>
    public interface IJobSpecs
    {
        Guid JobSpecId { get; }
    }
}
