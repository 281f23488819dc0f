/*
 * Interprets the device's reply to an earlier command. Byte 2 holds the id of the command being
 * answered, and the Is...Related and Is...Response properties compare it with command constants.
 * Byte 3 holds the HIDResponseStatus, and bytes 4 and 5 carry version numbers. A caller matches a
 * reply to its request by testing byte 2, then checks the status.
 */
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
            get { return RawBytes[2] == HIDConstants.HID_CMD_BACKUP_RESTORE; }
        }

        public bool HasOkStatus
        {
            // HasOkStatus and HasFailedStatus can both be false when byte 3 holds any other status
            // value.
            get { return RawBytes[3] == Convert.ToByte(HIDResponseStatus.OK); }
        }

        public bool HasFailedStatus
        {
            get { return RawBytes[3] == Convert.ToByte(HIDResponseStatus.Failed); }
        }

        public HIDResponseStatus Status
        {
            // This is a raw cast, so a byte with no matching enum member still comes back as an
            // unnamed HIDResponseStatus value.
            get { return (HIDResponseStatus) RawBytes[3]; }
        }

        public bool IsPresetSaveRelated
        {
            get { return RawBytes[2] == HIDConstants.HID_CMD_PRESET_SAVE; }
        }

        public bool IsDeviceDetectResponse
        {
            get { return RawBytes[2] == HIDConstants.HID_CMD_DEVICE_DETECT; }
        }


        /// <summary>
        /// True if this response is for FactoryRestoreOperationMessage
        /// </summary>
        public bool IsFactoryRestoreResponse
        {
            get { return RawBytes[2] == HIDConstants.HID_CMD_FACTORY_RESTORE; }
        }

        /// <summary>
        /// True if this response is for FirmwareUpdate message with
        /// RequestStatus==CommStat_FirmwareUpdateEnd (4)
        /// </summary>
        public bool IsFirmwareUpdateEnd
        {
            get { return RawBytes[2] == HIDConstants.HID_CMD_UPDT_END; }
        }

        public bool IsPresetDataMessageRelated
        {
            get { return RawBytes[2] == HIDConstants.HID_CMD_PRESET_DATA; }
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
