/*
 * Reports whether a device is connected, along with its name, serial number and capabilities, and
 * whether it is in mass storage mode or firmware update mode.
 */
using Jalvavik.Fuse.GeneralUtil;
using System.Runtime.Serialization;

namespace Jalvavik.Fuse.Messages
{
    [DataContract]
    public class ConnectionStatusMessage : BaseMessage
    {
        /// <summary>
        /// Member orders here start at 2; DataContractSerializer writes members by Order first,
        /// then by name.
        /// </summary>
        [DataMember( Order = 2 )]
        public bool IsConnected { get; set; }

        [DataMember( Order = 3 )]
        public string DeviceName { get; set; }

        [DataMember( Order = 4 )]
        public bool IsInMassStorageMode { get; set; }

        [DataMember( Order = 5 )]
        public DeviceCapabilities DeviceCapabilities { get; set; }

        [DataMember( Order = 6 )]
        public bool IsInFirmwareUpdateMode { get; set; }

        [DataMember( Order = 7 )]
        public string SerialNumber { get; set; }
    }
}
