/*
 * Builds an acknowledged bypass-mode command for one effect type. The type is in byte 2, an
 * inverted active flag in byte 3 and the mode in byte 4.
 */
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class FxBypassModeMessage : DeviceMessage
    {
        public FxBypassModeMessage() : base(HIDConstants.HID_CMD_BYPASS_MODE)
        {
            Flags = HIDConstants.HID_FLAG_SINGLE_MESSAGE_WITH_ACK; // acked                        
        }

        public ModuleDbType FxType
        {
            get { return (ModuleDbType) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }

        public bool IsActive
        {
            // Inverted encoding: 0 means active and 1 means not active.
            get { return RawBytes[3] == 0; }
            set { RawBytes[3] = (byte) (value ? 0 : 1); }
        }

        public int BypassMode
        {
            get { return (RawBytes[4]); }
            set { RawBytes[4] = (byte) value; }
        }
    }
}
