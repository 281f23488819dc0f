/*
 * Carries the FSR version: the major and minor numbers in bytes 2 and 3 and an FSRVersionEnum in
 * byte 4. The no-argument form is a command that does not ask for an acknowledgement.
 */
using System;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FSRVersionMessage:DeviceMessage
    {
        public FSRVersionMessage(byte[] message):base(message)
        {
        }

        public FSRVersionMessage():base(HIDConstants.HID_CMD_FSR_VERSION)
        {
            Flags = HIDConstants.HID_FLAG_ISCMD;
        }

        public byte VersionMajor
        {
            get { return RawBytes[2]; }
            set { RawBytes[2] = value; }
        }

        public byte VersionMinor
        {
            get { return RawBytes[3]; }
            set { RawBytes[3] = value; }
        }

        public FSRVersionEnum FsrVersion
        {
            get { return (FSRVersionEnum)RawBytes[4]; }
            // Convert.ToByte throws OverflowException if the enum value is above 255.
            set { RawBytes[4] = Convert.ToByte(value); }
        }
    }
}
