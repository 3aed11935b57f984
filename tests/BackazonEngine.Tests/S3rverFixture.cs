namespace BackazonEngine.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using Talrinia.Properties;
    using Xunit;

    // The S3 stand-in for the tests of the "S3" collection: s3rver (npm install --prefix .ci/node s3rver@3.7.1)
    // on a free port of 127.0.0.1 with a temporary folder, the settings pointed at it while they run.
    [CollectionDefinition("S3")]
    public class S3rverFixture : IDisposable, ICollectionFixture<S3rverFixture>
    {
        private readonly string data = Path.Combine(Path.GetTempPath(), "s3rver-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        public S3rverFixture()
        {
            // The port is picked first so the server and the settings agree on it.
            int port = StandIn.FreePort();
            Directory.CreateDirectory(data);
            // The path is taken relative to this source file through CallerFilePath, so it does
            // not depend on the working directory.
            server = StandIn.Start(Here() + "/../../.ci/node/node_modules/.bin/s3rver", "-s -a 127.0.0.1 -p " + port + " -d " + data, port);
            // These are set only in memory. Reload in Dispose brings back the persisted values.
            Settings.Default["S3Host"] = "127.0.0.1";
            Settings.Default["S3Port"] = port;
        }

        public void Dispose()
        {
            // The server is stopped and awaited before its data folder is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(data, true);
            Settings.Default.Reload();
        }

        private static string Here([CallerFilePath] string here = "")
        {
            return Path.GetDirectoryName(here);
        }
    }
}
