/*
 * Event arguments with no data, for events that only signal.
 */
namespace EventPayloads
{
    using System;

    public class EmptyEventArgs : EventArgs
    {
        public EmptyEventArgs()
        {
        }
    }
}
