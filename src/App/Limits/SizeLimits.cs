namespace App.Limits
{
    public static class SizeLimits
    {
        /// <summary>
        /// Returns 4 * 1024 * 1024 = 4,194,304 bytes (4 MiB).
        /// </summary>
        public static int MaxAmazonObjectBytes()
        {
            return 4 * 1024 * 1024;
        }

        /// <summary>
        /// Returns 64 * 1024 * 1024 = 67,108,864 bytes. ItemDownloader sizes its buffer pool with
        /// this value.
        /// </summary>
        public static int MaxMemoryBufferBytes()
        {
            return 64 * 1024 * 1024;
        }
    }
}
