/*
 * Base for file-transfer packets. Start and end are told apart by message id rather than by flags,
 * and byte 2 holds a missing-data marker.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FuseDataMessage : DeviceMessage
    {
        public FuseDataMessage(byte[] bytes)
            : base(bytes)
        {
        }

        public FuseDataMessage(byte messageId)
            : base(messageId)
        {
        }

        public bool IsEndOfData
        {
            get { return MessageId == HIDConstants.HID_CMD_FILE_END; }
        }

        public bool IsStartOfData
        {
            get { return MessageId == HIDConstants.HID_CMD_FILE_START; }
        }

        public bool DataIsMissing
        {
            // Only a byte of exactly 1 counts as missing; other nonzero values read as false.
            get { return RawBytes[2] == Convert.ToByte(true); }
            set { RawBytes[2] = Convert.ToByte(value); }
        }
    }
}
