/*
 * Describes a storage bucket by its name, location and creation date.
 */
namespace Buckets2
{
    using System;
    using Naming;

    public interface IBucket
    {
        string Name { get; }
        INamed Location { get; }
        DateTime CreationDate { get; }
    }
}
