namespace BackazonEngine.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Xunit;

    public class EngineTests
    {
        /// <summary>
        /// The engine executable sits next to the test assembly.
        /// </summary>
        private static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackazonEngine.exe");

        private static Process Start(string program, string arguments)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            return Process.Start(info);
        }

        [Fact]
        public void AnyOtherArgumentPrintsTheHelpAndExits()
        {
            // A random hex argument can never be a known command.
            Process engine = Start("mono", Exe + " " + Guid.NewGuid().ToString("N"));
            // Reading all output before WaitForExit keeps a full pipe from blocking the child.
            string output = engine.StandardOutput.ReadToEnd();
            Assert.True(engine.WaitForExit(30000), output);
            Assert.Equal(0, engine.ExitCode);
            Assert.NotEqual("", output.Trim());
        }

        [Fact]
        public void ServiceRunsUnderMonoServiceUntilKilled()
        {
            string lockFile = Path.Combine(Path.GetTempPath(), "backazon-test-" + Guid.NewGuid() + ".lock");
            string eventLog = Path.Combine(Path.GetTempPath(), "backazon-events-" + Guid.NewGuid());
            // The started process inherits this variable, sending its event log to files under
            // eventLog. It is cleared at once so later processes don't inherit it.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLog);
            // mono-service returns after launching the service, which writes its process id to the
            // lock file. The file may appear later, hence the polling below.
            Start("mono-service", "-l:" + lockFile + " " + Exe).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
            // Waits up to 40 × 500 ms = 20 s.
            for (int i = 0; i < 40 && !File.Exists(lockFile); i++)
                Thread.Sleep(500);
            Process service = Process.GetProcessById(int.Parse(File.ReadAllText(lockFile).Trim()));
            Thread.Sleep(2000);
            Assert.False(service.HasExited);
            // kill sends SIGTERM. The service must remove its lock file within 60 × 500 ms = 30 s.
            Process.Start("kill", service.Id.ToString()).WaitForExit();
            for (int i = 0; i < 60 && File.Exists(lockFile); i++)
                Thread.Sleep(500);
            Assert.False(File.Exists(lockFile));
            string events = string.Concat(Directory.GetFiles(eventLog, "*.log", SearchOption.AllDirectories).Select(File.ReadAllText));
            Directory.Delete(eventLog, true);
            // Events are matched by id only.
            Assert.Contains("InstanceID: 2604", events);
            Assert.DoesNotContain("InstanceID: 2605", events);
        }
    }
}
