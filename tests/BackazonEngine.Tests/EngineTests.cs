namespace BackazonEngine.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.Remoting.Channels;
    using System.Runtime.Remoting.Channels.Ipc;
    using System.Threading;
    using Remoting;
    using Xunit;

    public class EngineTests
    {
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

        private static string Finish(Process process)
        {
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(30000), output);
            Assert.Equal(0, process.ExitCode);
            return output;
        }

        [Fact]
        public void ConsoleModeTakesCommandsAndExitsOnEnter()
        {
            Process engine = Start("mono", Exe + " /NOSERVICE");
            foreach (string line in new[] { "3", "4", "2", "x", "", "" })
            {
                Thread.Sleep(1500);
                engine.StandardInput.WriteLine(line);
            }
            string output = Finish(engine);
            int paused = output.IndexOf("Current status: Paused", StringComparison.Ordinal);
            Assert.True(paused > 0, output);
            int idle = output.IndexOf("Current status: Idle", paused, StringComparison.Ordinal);
            Assert.True(idle > paused, output);
            Assert.True(output.IndexOf("Current status: Stopped", idle, StringComparison.Ordinal) > idle, output);
            Assert.Contains("Invalid entry", output);
        }

        [Fact]
        public void UnitTestModeCyclesThroughTheStates()
        {
            Finish(Start("mono", Exe + " /UNITTEST"));
        }

        [Fact]
        public void AnyOtherArgumentPrintsTheHelp()
        {
            string output = Finish(Start("mono", Exe + " /HELP"));
            Assert.Contains("/NOSERVICE - simulates running the engine from the command line", output);
            Assert.Contains("/UNITTEST", output);
        }

        [Fact]
        public void ServiceAnswersItsStatusOverIpc()
        {
            string lockFile = Path.Combine(Path.GetTempPath(), "backazon-test-" + Guid.NewGuid() + ".lock");
            Start("mono-service", "-l:" + lockFile + " " + Exe).WaitForExit();
            ChannelServices.RegisterChannel(new IpcClientChannel(), false);
            try
            {
                string status = null;
                for (int i = 0; i < 40 && status == null; i++)
                {
                    Thread.Sleep(500);
                    try
                    {
                        var engine = (RemoteEngine)Activator.GetObject(typeof(RemoteEngine), "ipc://BackazonEnginePort/RemoteEngine.rem");
                        status = engine.GetStatus();
                    }
                    catch (Exception)
                    {
                    }
                }
                Assert.Equal("Idle", status);
            }
            finally
            {
                foreach (IChannel channel in ChannelServices.RegisteredChannels)
                    ChannelServices.UnregisterChannel(channel);
                if (File.Exists(lockFile))
                    Process.Start("kill", File.ReadAllText(lockFile).Trim()).WaitForExit();
            }
            for (int i = 0; i < 60 && File.Exists(lockFile); i++)
                Thread.Sleep(500);
            Assert.False(File.Exists(lockFile));
        }
    }
}
