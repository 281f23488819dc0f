/*
 * Carries a device's new ConnectionState for a connection-state change event; the value is fixed
 * at construction.
 */
namespace Jalvavik.Fuse.DevComms.Events
{
    using System;

    public class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionState ConnectionState { get; private set; }

        public ConnectionStateChangedEventArgs(ConnectionState state)
        {
            this.ConnectionState = state;
        }
    }
}
