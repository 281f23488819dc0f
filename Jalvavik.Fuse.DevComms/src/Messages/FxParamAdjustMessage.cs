/*
 * Sets one parameter of one effect. The packet names the effect type and its 16-bit id, the
 * parameter and control indexes, a 16-bit parameter type and a 16-bit value. It goes out as a
 * single acknowledged message, and the byte-array form reads the same layout back from a received
 * packet.
 */
using Jalvavik.Fuse.GeneralUtil;
using Jalvavik.Fuse.PresetLib;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FxParamAdjustMessage : DeviceMessage
    {
        public FxParamAdjustMessage() : base(HIDConstants.HID_CMD_FXPARAM_ADJUST)
        {
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK; // acked                        
        }

        public FxParamAdjustMessage(byte[] bytes) : base(bytes)
        {
        }

        public ModuleDbType FxType
        {
            get { return (ModuleDbType) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }

        public ushort FxId
        {
            get { return (ushort) (RawBytes[3] + (RawBytes[4] << 8)); }
            set
            {
                RawBytes[3] = ByteMacros.HIDBYTES_UNPACK(value, 0);
                RawBytes[4] = ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }

        public byte ParameterIndex
        {
            get { return RawBytes[5]; }
            set { RawBytes[5] = value; }
        }

        public byte ControlIndex
        {
            get { return RawBytes[6]; }
            set { RawBytes[6] = value; }
        }

        public ParamTypes ParameterType
        {
            // The enum travels as a ushort in bytes 7 and 8, low byte first.
            get { return (ParamTypes) (RawBytes[7] + (RawBytes[8] << 8)); }
            set
            {
                ushort p = (ushort) value;
                RawBytes[7] = ByteMacros.HIDBYTES_UNPACK(p, 0);
                RawBytes[8] = ByteMacros.HIDBYTES_UNPACK(p, 1);
            }
        }

        public ushort ParameterValue
        {
            get { return (ushort) (RawBytes[9] + (RawBytes[10] << 8)); }
            // Example: 300 (0x012C) is written as byte 9 = 0x2C and byte 10 = 0x01.
            set
            {
                RawBytes[9] = ByteMacros.HIDBYTES_UNPACK(value, 0);
                RawBytes[10] = ByteMacros.HIDBYTES_UNPACK(value, 1);
            }
        }
    }
}
