namespace Regions
{
    public class S3Region : Naming.INamed
    {
        private string location;

        public S3Region(string location)
        {
            this.location = location;
        }

        public string GetRegionCode()
        {
            return location;
        }

        public string DisplayName
        {
            // A null location displays as "US", while GetRegionCode still returns null.
            get { return location ?? "US"; }
        }
    }
}
