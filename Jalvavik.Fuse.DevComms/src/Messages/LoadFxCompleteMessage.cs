/*
 * Builds the acknowledged load-fx-complete command for one effect type. LoadFxModuleMessage sets
 * start-of-packet, while this one sets end-of-packet.
 */
using Jalvavik.Fuse.PresetLib;
using Jalvavik.Fuse.GeneralUtil;

namespace Jalvavik.Fuse.DevComms.Messages
{
    public class LoadFxCompleteMessage : DeviceMessage
    {
        public LoadFxCompleteMessage(ModuleDbType fxType)
            : base(HIDConstants.HID_CMD_LOAD_FX_COMPLETE)
        {
            Flags = HIDConstants.HID_FLAG_ISCMD | HIDConstants.HID_FLAG_DOACK | HIDConstants.HID_FLAG_EOP; //acked                        
            FxType = fxType;
        }

        public ModuleDbType FxType
        {
            get { return (ModuleDbType) RawBytes[2]; }
            set { RawBytes[2] = (byte) value; }
        }
    }
}
