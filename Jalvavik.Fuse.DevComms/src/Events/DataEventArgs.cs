namespace Jalvavik.Fuse.DevComms.Events
{
    using System;

    /// <summary>A report read from the device.</summary>
    public class DataEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the array as given, without copying.
        /// </summary>
        public byte[] Data { get; private set; }

        public DataEventArgs(byte[] data)
        {
            this.Data = data;
        }
    }
}
