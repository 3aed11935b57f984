namespace Buckets
{
    using System;
    using Buckets2;
    using Naming;

    /// <summary>
    /// Bucket description whose values are fixed at construction and exposed read-only.
    /// </summary>
    public class BucketInfo : IBucket
    {
        private string name;

        private INamed location;

        private DateTime creationDate;

        public BucketInfo(string name, INamed location, DateTime creationDate)
        {
            this.name = name;
            this.location = location;
            this.creationDate = creationDate;
        }

        public string Name
        {
            get { return name; }
        }

        public INamed Location
        {
            get { return location; }
        }

        public DateTime CreationDate
        {
            get { return creationDate; }
        }
    }
}
