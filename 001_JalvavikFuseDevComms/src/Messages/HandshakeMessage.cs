using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class HandshakeMessage : DeviceMessage
    {
        public HandshakeMessage(byte[] message) : base(message)
        {
        }
        

        public bool IsBackupRestoreRelated
        {
            get { return RawBytes[2] == 20; }
        }

        public bool HasOkStatus
        {
            get { return RawBytes[3] == Convert.ToByte(HIDResponseStatus.OK); }
        }

        public bool HasFailedStatus
        {
            get { return RawBytes[3] == 4; }
        }

        public HIDResponseStatus Status
        {
            get { return (HIDResponseStatus) RawBytes[3]; }
        }

        public bool IsPresetSaveRelated
        {
            get { return RawBytes[2] == 9; }
        }

        public bool IsDeviceDetectResponse
        {
            get { return RawBytes[2] == 0; }
        }


        /// <summary>
        /// True if this response is for FactoryRestoreOperationMessage
        /// </summary>
        public bool IsFactoryRestoreResponse
        {
            get { return RawBytes[2] == 34; }
        }

        /// <summary>
        /// True if this response is for FirmwareUpdate message with
        /// RequestStatus==CommStat_FirmwareUpdateEnd (4)
        /// </summary>
        public bool IsFirmwareUpdateEnd
        {
            get { return RawBytes[2] == 4; }
        }

        public bool IsPresetDataMessageRelated
        {
            get { return RawBytes[2] == 28; }
        }
        

        public byte VersionMajor
        {
            get { return RawBytes[4]; }
            set { RawBytes[4] = value; }
        }

        public byte VersionMinor
        {
            get { return RawBytes[5]; }
            set { RawBytes[5] = value; }
        }
    }
}
