namespace Remoting
{
    using System;
    using App.Jobs;

    /// <summary>
    /// The engine object that the engine registers on its IPC channel for a client.
    /// </summary>
    public class RemoteEngine : MarshalByRefObject
    {
        /// <summary>
        /// Runs in the service process, and the client receives only the returned status string.
        /// </summary>
        public string GetStatus()
        {
            return JobStatusMonitor.GetInstance().GetStatus();
        }
    }
}
