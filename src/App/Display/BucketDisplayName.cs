using Naming;

namespace App.Display
{
    public class BucketDisplayName : INamed
    {
        private string displayName;

        public BucketDisplayName(string displayName)
        {
            this.displayName = displayName;
        }

        public string DisplayName
        {
            get { return displayName; }
        }
    }
}
