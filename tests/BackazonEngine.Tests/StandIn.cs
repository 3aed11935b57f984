namespace BackazonEngine.Tests
{
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    // Starts a stand-in server on 127.0.0.1 and waits until its port answers.
    internal static class StandIn
    {
        public static int FreePort()
        {
            // Port 0 lets the system pick a free port. The listener is stopped so the server can
            // bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static Process Start(string fileName, string arguments, int port)
        {
            Process process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false });
            // Polls up to 100 times, 100 ms apart, about ten seconds. The process is returned even
            // if the port never answers.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    break;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            return process;
        }
    }
}
