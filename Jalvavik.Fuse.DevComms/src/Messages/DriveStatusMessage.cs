using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    /// <summary>
    /// Device drive status message class
    /// </summary>
    public class DriveStatusMessage : DeviceMessage
    {
        public DriveStatusMessage(byte[] message)
            : base(message)
        {
        }

        /// <summary>
        /// Get a type of device drive for which data is defined by this message
        /// </summary>
        public DeviceDriveType DriveType
        {
            get { return (DeviceDriveType) RawBytes[2]; }
        }

        /// <summary>
        /// Amount of available bytes on the drive
        /// </summary>
        public Int64 AvailableBytes
        {
            // Bytes 3 to 6 count 1024-byte units. Multiplying by 1024L keeps the result in Int64,
            // so 4,000,000 units gives 4,096,000,000 bytes.
            get { return (ByteMacros.HIDBYTES_PACK32(RawBytes, 3)*1024L); }
        }

        /// <summary>
        /// Total amount of bytes on the drive
        /// </summary>
        public Int64 TotalBytes
        {
            // Bytes 7 to 10 use the same units as AvailableBytes.
            get { return (ByteMacros.HIDBYTES_PACK32(RawBytes, 7)*1024L); }
        }

        /// <summary>
        /// True if drive is writable
        /// </summary>
        public bool IsWritable
        {
            // Zero means writable. Any non-zero value in byte 11 reads as read-only.
            get { return RawBytes[11] == 0; }
        }        
    }
}
