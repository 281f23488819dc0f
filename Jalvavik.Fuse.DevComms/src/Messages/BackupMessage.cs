/*
 * Builds and reads the backup/restore command packet. Payload bytes 2 to 4 of RawBytes hold the
 * preset number, the BackupRestoreOperation and an all-presets flag; IsFactoryRestore and
 * IsOperationComplete both test byte 3.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class BackupMessage : DeviceMessage
    {
        public BackupMessage(byte[] message) : base(message)
        {
        }

        /// <summary>
        /// Sets only HID_FLAG_ISCMD and leaves out the acknowledge flag that several other commands
        /// add.
        /// </summary>
        public BackupMessage() : base(HIDConstants.HID_CMD_BACKUP_RESTORE)
        {
            Flags = HIDConstants.HID_FLAG_ISCMD;
        }

        /// <summary>
        /// Index of a preset number to backup or restore
        /// 0-255(7-bit for Fuse Duo)
        /// </summary>
        public byte PresetNumber
        {
            get { return RawBytes[2]; }
            set { RawBytes[2] = value; }
        }

        public BackupRestoreOperation Operation
        {
            get { return (BackupRestoreOperation) RawBytes[3]; }
            set { RawBytes[3] = (byte) value; }
        }

        public bool IsFactoryRestore
        {
            get { return Operation == BackupRestoreOperation.FactoryRestore; }
        }

        public bool IsOperationComplete
        {
            get { return Operation == BackupRestoreOperation.OperationComplete; }
        }

        public bool IsForAllPresets
        {
            // Any nonzero byte reads as true, and writing stores 1 or 0.
            get { return Convert.ToBoolean(RawBytes[4]); }
            set { RawBytes[4] = Convert.ToByte(value); }
        }
    }
}
