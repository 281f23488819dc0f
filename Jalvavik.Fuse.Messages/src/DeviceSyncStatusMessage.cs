/*
 * Reports whether a device is syncing, together with a firmware version string.
 */
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class DeviceSyncStatusMessage : BaseMessage
    {
        [DataMember( Order = 1 )]
        public bool IsSyncing { get; set; }

        [DataMember(Order = 2)]
        public string FirmwareVersion { get; set; }
    }
}
