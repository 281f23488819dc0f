using System.Runtime.Serialization;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.Messages
{
    /// <summary>
    /// Sizes are long because byte counts of larger drives overflow an int: an 8 GB card holds
    /// 8,589,934,592 bytes, beyond int's 2,147,483,647.
    /// </summary>
    [DataContract]
    public class DriveStatusMessage : BaseMessage
    {
        [DataMember( Order = 2 )]
        public DeviceDriveType DriveType { get; set; }

        /// <summary>
        /// This property represents the total size of the mounted drive in bytes.
        /// </summary>
        [DataMember( Order = 3 )]
        public long TotalSizeInBytes { get; set; }

        /// <summary>
        /// This property represents the total free space on the mounted drive in bytes.
        /// </summary>
        [DataMember( Order = 4 )]
        public long AvailableBytes { get; set; }

        /// <summary>
        /// Indicates if drive is writable or not.
        /// </summary>
        [DataMember(Order = 5)]
        public bool IsWritable { get; set; }
    }
}
