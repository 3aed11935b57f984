namespace Remoting
{
    using System;
    using App.Jobs;

    /// <summary>
    /// The engine object a client reaches at ipc://BackazonEnginePort/RemoteEngine.rem.
    /// </summary>
    public class RemoteEngine : MarshalByRefObject
    {
        public string GetStatus()
        {
            return JobStatusMonitor.GetInstance().GetStatus();
        }
    }
}
